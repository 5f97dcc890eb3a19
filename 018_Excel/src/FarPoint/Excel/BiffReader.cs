/*
 * Parses a BIFF8 workbook stream record by record and passes what it finds to a JalneFenBiffRead
 * host through its Excel* callbacks. ProcessStream first scans ahead for a PALETTE record, so the
 * colours are known before XF and CF records need them. It then reads each 4-byte header and its
 * body into one shared buffer and sends the record through ReadRecord. ReadRecord checks the open
 * flags and IsSheetLoad before it calls the reader for that record type. State is carried from
 * record to record in fields: the current sheet index, the SST and note-text continuation mode,
 * cells waiting for a shared formula or a string result, names and external references, protection
 * flags, and chart substreams kept as ChartSubstream trees. GetSheetNames runs the same loop but
 * only collects the BUNDLESHEET names.
 */
namespace FarPoint.Excel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
	using System.IO;
	using System.Resources;
	using System.Security.Cryptography;
	using System.Text;
	using System.Windows.Forms;
	using System.Xml.Serialization;

	/// <summary>
	/// Reads a Biff file.
	/// </summary>
	internal class BiffReader
	{
		#region Fields

		/// <summary>
		/// The bodies of the SST record and its CONTINUE records, in stream order. ProcessSST
		/// decodes them as one string table, and ReadSST empties the list when a new SST starts.
		/// </summary>
		private ArrayList SSTBuffers = new ArrayList();
		/// <summary>
		/// The sheet to load, by its position among the BUNDLESHEET records; -1 loads every sheet.
		/// IsSheetLoad and ReadBUNDLESHEET compare against it.
		/// </summary>
		private int excelSheetIndex = -1;
		/// <summary>
		/// Size of the shared record buffer. CheckRecordLength rejects any record body longer than
		/// this before the body is read.
		/// </summary>
		private const int bufferSize = 8228;
		private ResourceManager resourceMgr;
		/// <summary>
		/// A reader over the current record's body, rebuilt by ReadRecord for each record. The
		/// Read* methods take their fields from it in order, starting at the body's first byte.
		/// </summary>
		internal BinaryReader reader;
		private JalneFenBiffRead biffRead;
		private Stream stream;
		/// <summary>
		/// What the next CONTINUE record carries: more SST bytes, a note's text, or the note's
		/// formatting runs. ReadCONTINUE switches on this value.
		/// </summary>
		private ContinueRecordType continueRecordType;
		private byte[] buffer;
		private bool isWorkbookOrSheet;
		/// <summary>
		/// Set by ReadBOF for a substream whose records are not read. ReadRecord discards every
		/// record body until the next EOF clears it.
		/// </summary>
		private bool skipToEOF;
		/// <summary>
		/// Index of the sheet being read. It is -1 in the workbook globals and rises by one at each
		/// sheet BOF, so the first sheet is 0.
		/// </summary>
		private short sheet = -1;
		/// <summary>
		/// Note objects whose text has not arrived yet. ReadOBJ raises it, a note-text CONTINUE
		/// lowers it, and ReadTXO only expects text while it is above zero.
		/// </summary>
		private short commentObjCount;
		/// <summary>
		/// Running number of XF records, reset by ProcessStream; each ExtendedFormat gets the next
		/// number.
		/// </summary>
		private short xfCount;
		/// <summary>
		/// Pixel width of the digit 0 in the first font read, set once in ReadFONT. ReadCOLINFO
		/// converts column widths to pixels with it.
		/// </summary>
		private int charWidth;
		/// <summary>
		/// Set by ReadWSBOOL. ReadSETUP zeroes the fit-to-page counts while it is false, so WSBOOL
		/// has to come before SETUP for the counts to survive.
		/// </summary>
		private bool isPrintFitToPage;
		/// <summary>
		/// First and last sheet tab of each local sheet range read from EXTERNSHEET, in the order
		/// added. ReadDV resolves the sheet of a named range through it.
		/// </summary>
		private ArrayList externSheet = new ArrayList();
		/// <summary>
		/// True once the first WINDOW2 of the current sheet has been read. A later WINDOW2 in the
		/// same sheet then sets the flag below.
		/// </summary>
		private bool isInFirstWorksheetViewSettingsBlock;
		/// <summary>
		/// When set, the SELECTION, PANE and SCL records that follow are ignored, so only the first
		/// view block of a sheet is applied.
		/// </summary>
		private bool skipThisWorksheetViewSettingsBlock;
		/// <summary>
		/// One entry of a MULRK record: the XF index and the RK-encoded number of one cell.
		/// </summary>
		internal struct rkrec
		{
			public int ixfe;
			public int RK;
		}

		/// <summary>
		/// Stream offsets of the sheets' BOF records, taken from BUNDLESHEET. ReadBOF compares a
		/// BOF's position with these offsets to tell a sheet from an embedded substream.
		/// </summary>
		private ArrayList sheetStreamPosList;

		/// <summary>The records of the chart substream being read, from its BOF; null outside one.</summary>
		private List<IBiff8Structure> chartRecords;
		/// <summary>The embedded charts of the current sheet read so far.</summary>
		private short embeddedChartCount;
		/// <summary>The last anchored shape of the sheet's drawing records; an embedded chart after it sits there.</summary>
		private ExcelShape drawingShape;
		/// <summary>The embedded charts of the current sheet, read at the sheet's EOF once the host has their shapes.</summary>
		private List<ChartSubstream> sheetCharts = new List<ChartSubstream>();
		/// <summary>The drawing shapes of the current sheet's notes, by the object id of their OBJ record.</summary>
		private Dictionary<short, ExcelShape> noteShapes = new Dictionary<short, ExcelShape>();
		/// <summary>
		/// Fonts in FONT record order, with their colour indexes at the same positions in
		/// fontColorList.
		/// </summary>
		internal ArrayList fontList = new ArrayList();
		internal ArrayList fontColorList = new ArrayList();
		/// <summary>
		/// Custom number formats by format code; only codes from 0xa4 up are stored.
		/// </summary>
		internal Hashtable formatTable = new Hashtable();

		/// <summary>
		/// Ranges of the last CONDFMT record. Every CF record after it applies its format to these
		/// ranges.
		/// </summary>
		private int[] firstRows;
		private int[] lastRows;
		private int[] firstCols;
		private int[] lastCols;
		private int conditionalFormatsCount;

		/// <summary>
		/// Error codes of BOOLERR records and formula results. Each code is turned into an
		/// exception of a fixed type for hosts that have no error values of their own.
		/// </summary>
		private enum errValue : short
		{
			Null = 0x0000,
			DivBy0 = 0x0007,
			Value = 0x000F,
			Ref = 0x0017,
			Name = 0x001D,
			Num = 0x0024,
			NA = 0x002A
		}
		/// <summary>
		/// One entry per NAME record, in stream order: the name and its parsed expression, or two
		/// nulls for a built-in name. ReadDV looks names up here by their 1-based index.
		/// </summary>
		internal ArrayList customNameList = new ArrayList();
		/// <summary>
		/// The decoded shared strings, indexed by the number a LABELSST record holds. Empty strings
		/// are stored as null.
		/// </summary>
		private string[] sst;

		/// <summary>
		/// Supporting workbooks in SUPBOOK order, created by the first SUPBOOK. EXTERNSHEET
		/// references index into this list, and an entry can be null.
		/// </summary>
		internal ArrayList supBookList;
		/// <summary>
		/// Note texts keyed by the object id of their OBJ record. TXO CONTINUE records fill it and
		/// ReadNOTE reads it; it is cleared at each sheet BOF.
		/// </summary>
		internal Hashtable txoStringTable = new Hashtable();

		/// <summary>
		/// True while the current substream is a sheet. ReadBOF sets it, WINDOW2 and WSBOOL set it
		/// too, and so does an embedded substream's EOF when reading returns to the sheet.
		/// </summary>
		internal bool isSheet;
		/// <summary>
		/// Marks a FORMULA cell whose shared formula was not known yet. The next SHRFMLA gives that
		/// cell its formula and clears the flag.
		/// </summary>
		internal bool isFormulaPending;
		internal short formulaPendingSheet;
		internal ushort formulaPendingRow;
		internal ushort formulaPendingCol;

		/// <summary>
		/// Sheets counted from BUNDLESHEET; IsSheetLoad stays false until at least one has been
		/// counted.
		/// </summary>
		internal short worksheetCount;
		/// <summary>
		/// Frozen-pane flag from the current sheet's WINDOW2. ReadPANE passes it on, and it is
		/// reset at each sheet BOF.
		/// </summary>
		internal bool isPanesFrozen;

		/// <summary>
		/// Parsed expressions of the Print_Area names. They go to the host, with the custom names,
		/// at each loaded sheet's DIMENSIONS.
		/// </summary>
		private ArrayList printAreaList = new ArrayList();
		/// <summary>
		/// Parsed expressions of the Print_Titles names, keyed by 0-based sheet index. A later name
		/// for the same sheet replaces the earlier one.
		/// </summary>
		private Hashtable printTitlesTable = new Hashtable();
		/// <summary>The area of each sheet's autofilter (its _FilterDatabase name), by sheet.</summary>
		private Hashtable filterDatabaseTable = new Hashtable();
		/// <summary>The criteria of the autofilter of the sheet being read, one string a column; null when it has none.</summary>
		private ArrayList autoFilterCriteria;
		/// <summary>The protection of the workbook globals or the sheet being read, handed to a host that takes protection at its EOF.</summary>
		private bool isProtected;
		/// <summary>
		/// Window lock of the workbook globals, read from WINDOWPROTECT and used only at the
		/// globals' EOF.
		/// </summary>
		private bool isWindowProtected;
		private bool isObjectProtected;
		private bool isScenarioProtected;
		/// <summary>
		/// The PASSWORD record's value for the current substream; 0 means no password is handed on.
		/// </summary>
		private int passwordKey;

		/// <summary>
		/// Marks a FORMULA cell whose result is a string. The STRING record that follows gives the
		/// value, and then the flag clears.
		/// </summary>
		internal bool isStringPending;
		internal short stringPendingSheet;
		internal int stringPendingRow;
		internal int stringPendingCol;

		/// <summary>
		/// Colour table from PALETTE: 56 rows of red, green, blue and one unused byte. It is null
		/// when the stream has no palette of 56 entries.
		/// </summary>
		internal byte[,] palette;
		#endregion

		#region Constructor (3)

		/// <summary>
		/// Allocates the shared record buffer and the resource manager that supplies the error
		/// texts.
		/// </summary>
		public BiffReader()
		{
			buffer = new byte[bufferSize];
			this.resourceMgr = ExcelFileHandler.GetResources();
		}

		public BiffReader(JalneFenBiffRead biffRead)
			: this()
		{
			this.biffRead = biffRead;
		}

		/// <summary>
		/// The stream is read from its current position; ProcessStream may rewind it to position 0
		/// during its palette scan.
		/// </summary>
		public BiffReader(JalneFenBiffRead biffRead, Stream stream)
			: this(biffRead)
		{
			this.stream = stream;
		}

		/// <summary>
		/// The password the stream was opened with. When set, the stream reaching this reader has
		/// been decrypted, and its FILEPASS record no longer stops the read.
		/// </summary>
		internal string Password { get; set; }

		#endregion Constructor

		#region Methods

		/// <summary>
		/// Peeks at the first record header and moves the stream back four bytes, so a later read
		/// starts at the same record. A BOF record type is taken as a BIFF stream.
		/// </summary>
		public bool IsBiff()
		{
			Biff biff;
			biff = new Biff();
			bool result = false;

			this.stream.Read(buffer, 0, 4);
			this.stream.Position -= 4;
			biff.FromByteArray(buffer);

			//if it isn't an BOF record then it surely isn't a biff
			if (biff.recType == BiffRec.BOF)
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Lists the sheet names only. Each BUNDLESHEET name is added to sheetNames, and the read
		/// stops at the first EOF, before any sheet is loaded and without calling the host's
		/// Finish.
		/// </summary>
		public ReadStatus GetSheetNames(ArrayList sheetNames)
		{
			return ProcessStream(this.stream, sheetNames, -1, ExcelOpenFlags.NoFlagsSet);
		}

		private string GetResourceString(string nameString)
		{
			return resourceMgr.GetString(nameString);
		}

		public ReadStatus ProcessStream(ExcelOpenFlags openFlags)
		{
			return ProcessStream(this.stream, null, -1, openFlags);
		}

		public ReadStatus ProcessStream(int excelSheetIndex, ExcelOpenFlags openFlags)
		{
			return ProcessStream(this.stream, null, excelSheetIndex, openFlags);
		}

		/// <summary>
		/// Drives the whole read. A first loop skips record bodies until it finds PALETTE or
		/// BUNDLESHEET; it reads a palette if one is found and may rewind. The main loop then reads
		/// each header and body into buffer and dispatches the record. With sheetNames set, records
		/// only feed the name list and the first EOF returns. Otherwise the loop ends when, after
		/// the globals and one EOF per BUNDLESHEET, the next header is not a BOF.
		/// </summary>
		public ReadStatus ProcessStream(Stream stream, ArrayList sheetNames, int excelSheetIndex, ExcelOpenFlags openFlags)
		{
			Biff biff;
			short bundleSheetCount = 0;
			short eofCount = 0;

			biff = new Biff();
			xfCount = 0;
			this.excelSheetIndex = excelSheetIndex;

			while (true)
			{
				stream.Read(buffer, 0, 4);
				biff.FromByteArray(buffer);

				// The pre-scan stops at whichever of the two comes first; with no PALETTE before
				// the first BUNDLESHEET, palette stays null.
				if (biff.recType == BiffRec.PALETTE)
				{
					CheckRecordLength(biff);
					stream.Read(buffer, 0, biff.dataLen);
					reader = Utilities.ByteArrayToReader(buffer);
					ReadPALETTE();

					stream.Seek(0, SeekOrigin.Begin);
					reader = null;
					biff = new Biff();
					break;
				}
				else if (biff.recType == BiffRec.BUNDLESHEET)
				{
					// For a name listing that stops at BUNDLESHEET, the stream is not rewound, and
					// the main loop starts with this record's body.
					if (sheetNames != null)
						break;

					// After the rewind, biff is reset, and the real header at position 0 is read
					// at the foot of the main loop.
					stream.Seek(0, SeekOrigin.Begin);
					reader = null;
					biff = new Biff();
					break;
				}
				else
				{
					stream.Seek(biff.dataLen, SeekOrigin.Current);
				}
			}

			ReadStatus readStatus;
			while (true)
			{
				readStatus = ReadStatus.OK;
				CheckRecordLength(biff);
				stream.Read(buffer, 0, biff.dataLen);
				if (sheetNames == null)
				{
					KeepRecord(biff, buffer);
					// stream.Position is the offset just past this record's body. ReadBOF
					// subtracts the header and body size from it to find where the record began.
					readStatus = ReadRecord(biff, (int)stream.Position, openFlags);
				}
				else
				{
					if (biff.recType == BiffRec.EOF)
					{
						return ReadStatus.OK;
					}
					string sheetName = ReadSheetNames(biff);
					if (sheetName != null)
						sheetNames.Add(sheetName);
				}

				// Only these two statuses stop the read. Others, such as BundleSheetNotWorksheet
				// or SharedFormulaNotFound, are dropped at the next record.
				if (readStatus == ReadStatus.UnsupportedBIFFFormat
					|| readStatus == ReadStatus.PasswordProtected)
				{
					return readStatus;
				}

				if (biff.recType == BiffRec.BUNDLESHEET)
				{
					bundleSheetCount++;
				}
				else if (biff.recType == BiffRec.EOF)
				{
					// The first EOF seen while isWorkbookOrSheet is false only turns counting on;
					// every EOF after that is counted.
					if (isWorkbookOrSheet)
					{
						eofCount++;

						// Once the globals and every sheet have reached their EOF, the next header
						// is peeked; with three BUNDLESHEET records this happens at the fourth
						// counted EOF. A BOF is stepped back over and read normally; anything
						// else, or a failed read, ends the loop.
						if (eofCount >= (bundleSheetCount + 1))
						{
							try
							{
								stream.Read(buffer, 0, 4);
								biff.FromByteArray(buffer);
								if (biff.recType == BiffRec.BOF)
								{
									stream.Seek(stream.Position - 4, SeekOrigin.Begin);
								}
								else
								{
									break;
								}
							}
							catch
							{
								break;
							}
						}
					}
					else
					{
						isWorkbookOrSheet = true;
					}
				}

				// Cleared so that a read returning fewer than four bytes at the stream's end does
				// not leave the previous header's bytes in place.
				buffer[0] = buffer[1] = buffer[2] = buffer[3] = 0;

				stream.Read(buffer, 0, 4);
				biff.FromByteArray(buffer);
			}

			// Names are handed over once more, with sheet -1, after all sheets. This is in
			// addition to the per-sheet hand-over at DIMENSIONS.
			if (customNameList != null && customNameList.Count > 0)
			{
				biffRead.ExcelSetCustomNames(-1, customNameList);
			}

			// The row and column header flags go to every sheet counted from BUNDLESHEET, whether
			// loaded or not.
			if ((openFlags & ExcelOpenFlags.RowHeaders) == ExcelOpenFlags.RowHeaders
				|| (openFlags & ExcelOpenFlags.ColumnHeaders) == ExcelOpenFlags.ColumnHeaders)
			{
				for (short sheet = 0; sheet < bundleSheetCount; sheet++)
				{
					biffRead.ExcelSetRowColumnHeaders(sheet, (openFlags & ExcelOpenFlags.RowHeaders) == ExcelOpenFlags.RowHeaders,
						(openFlags & ExcelOpenFlags.ColumnHeaders) == ExcelOpenFlags.ColumnHeaders);
				}
			}

			// cleanup
			this.sheetStreamPosList.Clear();
			// The sheet offsets and SST bodies are dropped here; the decoded sst array and the
			// name list remain in their fields.
			this.SSTBuffers.Clear();

			// Finish is reached only on this path. The name listing and the early returns for
			// unsupported or password-protected streams do not call it.
			biffRead.Finish();
			return ReadStatus.OK;
		}

		/// <summary>
		/// Called with each record of the stream (its header and data) before it is read; a
		/// reader that keeps the records of the workbook (BiffStreamReader) keeps it here.
		/// </summary>
		protected virtual void KeepRecord(Biff biff, byte[] data)
		{
		}

		/// <summary>
		/// Guards the fixed buffer: a negative length, or one above bufferSize, throws a
		/// BiffStreamError before any bytes are read.
		/// </summary>
		private void CheckRecordLength(Biff biff)
		{
			if (biff.dataLen < 0 || biff.dataLen > buffer.Length)
			{
				throw new ExcelException("Invalid Excel file format.  Record length exceeds the record buffer.", ExcelExceptionCode.BiffStreamError);
			}
		}

		/// <summary>
		/// Used by the name listing. BUNDLESHEET yields a name; BOF is read for its effects on
		/// sheetStreamPosList and the substream flags; any other record gives null.
		/// </summary>
		internal string ReadSheetNames(Biff biff)
		{
			string sheetName=null;
			if (biff.recType == BiffRec.BUNDLESHEET)
			{
				reader = Utilities.ByteArrayToReader(buffer);
				ReadBUNDLESHEET(ref sheetName, true);
			}
			else if (biff.recType == BiffRec.BOF)
			{
				ReadRecord(biff);
			}
			return sheetName;
		}

		internal ReadStatus ReadRecord(Biff biff)
		{
			return ReadRecord(biff, 0, ExcelOpenFlags.NoFlagsSet);
		}


		/// <summary>
		/// Reads one record whose body is already in buffer. The steps run in a fixed order: a
		/// pending SST is decoded first, then a chart substream takes its records, then skipToEOF
		/// discards bodies, and only then does the switch call the record's reader. Data-only
		/// opening skips formatting records, and skips formula records too unless all
		/// DataAndFormulasOnly bits are set. Records that belong to a sheet also need IsSheetLoad.
		/// </summary>
		internal ReadStatus ReadRecord(Biff biff, int streamPos, ExcelOpenFlags openFlags)
		{
			ReadStatus readStatus = ReadStatus.OK;
			bool getDataOnly=false;
			bool getFormulaFlag = true;
			reader = Utilities.ByteArrayToReader(buffer);

			// The SST and its CONTINUE records are complete as soon as any other record arrives,
			// so the string table is decoded here, before any LABELSST can use it.
			if (biff.recType != BiffRec.CONTINUE && continueRecordType == ContinueRecordType.SST)
			{
				ProcessSST();
				continueRecordType = ContinueRecordType.Empty;
			}

			// The records of a chart substream go to its record tree, which is read at its EOF.
			if (chartRecords != null)
			{
				byte[] data = new byte[biff.dataLen];
				Array.Copy(buffer, data, biff.dataLen);
				chartRecords.Add(new UndefinedBiff8Structure(biff.dataLen, biff.recType, data));
				if (biff.recType != BiffRec.EOF)
				{
					reader.Close();
					return readStatus;
				}
				ReadChartSubstream();
			}

			// Records of a skipped substream are read past unparsed. The EOF still reaches the
			// switch so that it can clear the flag.
			if (skipToEOF && biff.recType != BiffRec.EOF)
			{
				reader.ReadBytes(biff.dataLen);
			}
			else
			{
				if ((openFlags & ExcelOpenFlags.DataOnly) == ExcelOpenFlags.DataOnly)
				{
					getDataOnly=true;
					if ((openFlags & ExcelOpenFlags.DataAndFormulasOnly) !=
						ExcelOpenFlags.DataAndFormulasOnly)
					{
						getFormulaFlag=false;
					}


				}
				try
				{
					switch (biff.recType)
					{
						case BiffRec.EOF:
							// The EOF ends skipping. When isWorkbookOrSheet is false, the EOF
							// closes a substream inside a sheet and the sheet resumes. Otherwise
							// the sheet's embedded charts are read and its protection and
							// autofilter are handed over.
							skipToEOF = false;
							// The EOF of a substream embedded in a sheet (a chart) returns to the sheet.
							if (!isWorkbookOrSheet)
								isSheet = true;
							else if (sheetCharts.Count > 0)
								ReadSheetCharts();
							if (isWorkbookOrSheet)
								ReadSubstreamEnd();
							break;
						case BiffRec.CONTINUE:
							ReadCONTINUE(biff);
							break;
						case BiffRec.BOF:
							if (!ReadBOF(streamPos, ref isSheet))
							{
								readStatus = ReadStatus.UnsupportedBIFFFormat;
							}
							else if(isSheet)
							{
								// A sheet BOF starts the next sheet index and clears the per-sheet
								// chart count, note texts and shapes, and view state, so none of
								// these carries over from one sheet to the next.
								sheet++;
								embeddedChartCount = 0;
								this.biffRead.ExcelBof(sheet);

								this.txoStringTable.Clear();
								noteShapes.Clear();
								this.isPanesFrozen=false;
								this.isInFirstWorksheetViewSettingsBlock=false;
								this.skipThisWorksheetViewSettingsBlock=false;
							}
							// A chart substream, of a chart sheet or embedded in a worksheet, is kept
							// whole for a host that takes charts (not for a data-only import, nor for
							// the sheet name listing, which reads BOF records at position 0).
							if (readStatus == ReadStatus.OK && streamPos > 0 && !getDataOnly
								&& BitConverter.ToUInt16(buffer, 2) == ChartSubstream.ChartBofType
								&& biffRead.ExcelChartReader != null && (excelSheetIndex == -1 || sheet == excelSheetIndex))
							{
								// The BOF itself is the tree's first record; later records of the
								// substream are added at the top of ReadRecord.
								chartRecords = new List<IBiff8Structure>();
								byte[] bof = new byte[biff.dataLen];
								Array.Copy(buffer, bof, biff.dataLen);
								chartRecords.Add(new UndefinedBiff8Structure(biff.dataLen, biff.recType, bof));
							}
							break;
						case BiffRec.BOOKBOOL:
							ReadBOOKBOOL();
							break;
						case BiffRec.BUNDLESHEET:
							if (!ReadBUNDLESHEET())
							{
								// BundleSheetNotWorksheet is returned here, but ProcessStream does
								// not act on it.
								readStatus = ReadStatus.BundleSheetNotWorksheet;
							}
							break;
						case BiffRec.CF:
							if (!getDataOnly)
								ReadCF();
							break;
						case BiffRec.CONDFMT:
							if (!getDataOnly)
								ReadCONDFMT();
							break;
						case BiffRec.EXTERNCOUNT:
							ReadEXTERNCOUNT();
							break;
						case BiffRec.EXTERNNAME:
							if (getFormulaFlag)
								ReadEXTERNNAME();
							break;
						case BiffRec.EXTERNSHEET:
							if (getFormulaFlag)
								ReadEXTERNSHEET();
							break;
						case BiffRec.FILEPASS:
							// The host is told of the FILEPASS record even when a password lets
							// the read go on.
							ReadFILEPASS();
							// With a password the file handler has decrypted the stream already.
							if (string.IsNullOrEmpty(Password))
								readStatus = ReadStatus.PasswordProtected;
							break;
						case BiffRec.FONT:
							if (!getDataOnly)
								ReadFONT();
							break;
						case BiffRec.NUMBERFORMAT:
							if (!getDataOnly)
								ReadFORMAT();
							break;
						case BiffRec.TXO:
							if (getDataOnly)
								break;
							ReadTXO();
							break;
						case BiffRec.ARRAY:
							if (getFormulaFlag && IsSheetLoad())
								ReadARRAY();
							break;
						case BiffRec.DEFAULTROWHEIGHT:
							if (!getDataOnly && IsSheetLoad())
								ReadDEFAULTROWHEIGHT();
							break;
						case BiffRec.DIMENSIONS:
							// Sheet dimensions go to the host only inside a workbook-or-sheet
							// substream. For a loaded sheet that has custom names, the names,
							// print areas and print titles are handed over here, once per
							// DIMENSIONS record.
							if (isWorkbookOrSheet && IsSheetLoad())
								ReadDIMENSIONS();
							if (IsSheetLoad() && (customNameList != null) && (customNameList.Count > 0))
							{
								biffRead.ExcelSetCustomNames(this.sheet, customNameList);
								biffRead.ExcelSetPrintArea(this.sheet, printAreaList);
								biffRead.ExcelSetPrintTitles(this.sheet, printTitlesTable);
							}
							break;
						case BiffRec.DV:
							if (getDataOnly || !IsSheetLoad())
								break;
							ReadDV(biff);
							break;
						case BiffRec.FORMULA:
						case BiffRec.FORMULA2:
						case BiffRec.LABEL:
						case BiffRec.LABELSST:
						case BiffRec.NUMBER:
						case BiffRec.RK:
						case BiffRec.MULRK:
						case BiffRec.BLANK:
						case BiffRec.BOOLERR:
						case BiffRec.MULBLANK:
							// MULRK and MULBLANK cover a run of cells in one row and go to
							// ReadMulCellType; each of the other cell records describes one cell.
							if (isWorkbookOrSheet && IsSheetLoad())
								if ((biff.recType == BiffRec.MULRK) || (biff.recType == BiffRec.MULBLANK))
									ReadMulCellType(biff);
								else
									ReadCellType(biff, getFormulaFlag);
							break;

						case BiffRec.GRIDSET:
							break;
						case BiffRec.GUTS:
							break;
						case BiffRec.HCENTER:
							if (!getDataOnly && IsSheetLoad())
								ReadHCENTER();
							break;
						case BiffRec.VCENTER:
							if (!getDataOnly && IsSheetLoad())
								ReadVCENTER();
							break;
						case BiffRec.IMDATA:
							break;
						case BiffRec.ROW:
							if (!getDataOnly && IsSheetLoad())
								ReadROW();
							break;
						case BiffRec.SELECTION:
							if (getDataOnly || !IsSheetLoad() || skipThisWorksheetViewSettingsBlock)
								break;
							ReadSELECTION();
							break;
						case BiffRec.WINDOW2:
							if (getDataOnly)
								break;
							// WINDOW2 marks the substream as a sheet whether or not its view
							// settings are read.
							isSheet = true;
							if (isWorkbookOrSheet && IsSheetLoad())
							{
								// Only the first WINDOW2 of a sheet is applied. A second one turns
								// on skipping for the SELECTION, PANE and SCL records after it.
								if (this.isInFirstWorksheetViewSettingsBlock)
								{
									this.skipThisWorksheetViewSettingsBlock=true;
								}
								else
								{
									this.isInFirstWorksheetViewSettingsBlock=true;
									ReadWINDOW2();
								}
							}

							break;
						case BiffRec.WSBOOL:
							if (getDataOnly)
								break;
							isSheet = true;
							if (isWorkbookOrSheet && IsSheetLoad())
								ReadWSBOOL();

							break;
						case BiffRec.HORIZONTALPAGEBREAKS:
							if (!getDataOnly && IsSheetLoad())
								ReadHORIZONTALPAGEBREAKS();

							break;
						case BiffRec.MERGECELLS:
							if (!getDataOnly && IsSheetLoad())
								ReadMERGECELLS();

							break;
						case BiffRec.NAME:
						case BiffRec.NAME2:
							if (getFormulaFlag)
								ReadNAME();

							break;
						case BiffRec.NOTE:
							if (!getDataOnly && IsSheetLoad())
								ReadNOTE();

							break;
						case BiffRec.OBJ:
							if (!getDataOnly && IsSheetLoad())
								ReadOBJ();

							break;
						case BiffRec.MSODRAWING:
							if (!getDataOnly && IsSheetLoad())
								ReadMSODRAWING(biff);
							break;
						case BiffRec.PALETTE:
							break;
						case BiffRec.PANE:
							if (getDataOnly || !IsSheetLoad() || this.skipThisWorksheetViewSettingsBlock)
								break;
							ReadPANE();
							break;
						case BiffRec.PASSWORD:
							if (getDataOnly)
								break;
							ReadPASSWORD();
							break;
						case BiffRec.PROTECT:
							// Inside a loaded sheet, PROTECT goes to the host at once. In the
							// globals its value is only kept for ReadSubstreamEnd at the globals'
							// EOF.
							if (!getDataOnly && IsSheetLoad() && sheet > -1)
								ReadPROTECT();
							else if (!getDataOnly && !isSheet && isWorkbookOrSheet)
								isProtected = reader.ReadInt16() == 0x0001;
							break;
						case BiffRec.WINDOWPROTECT:
							if (!getDataOnly && !isSheet && isWorkbookOrSheet)
								isWindowProtected = reader.ReadInt16() == 0x0001;
							break;
						case BiffRec.OBJPROTECT:
							if (!getDataOnly && IsSheetLoad())
								isObjectProtected = reader.ReadInt16() == 0x0001;
							break;
						case BiffRec.SCENPROTECT:
							if (!getDataOnly && IsSheetLoad())
								isScenarioProtected = reader.ReadInt16() == 0x0001;
							break;
						case BiffRec.SHEETEXT:
							if (!getDataOnly && IsSheetLoad())
								ReadSHEETEXT();
							break;
						case BiffRec.AUTOFILTERINFO:
							if (!getDataOnly && IsSheetLoad())
								autoFilterCriteria = ArrayList.Repeat(string.Empty, reader.ReadUInt16());
							break;
						case BiffRec.AUTOFILTER:
							if (!getDataOnly && IsSheetLoad() && autoFilterCriteria != null)
								ReadAUTOFILTER();
							break;
						case BiffRec.PROT4REV:
							break;
						case BiffRec.REFMODE:
							if (getFormulaFlag && IsSheetLoad())
								ReadREFMODE();

							break;
						case BiffRec.SCL:
							if (getDataOnly || !IsSheetLoad() || this.skipThisWorksheetViewSettingsBlock)
								break;
							ReadSCL();

							break;
						case BiffRec.SHRFMLA:
						case BiffRec.SHRFMLA2:
							if (getFormulaFlag)
								ReadSHRFMLA(biff);

							break;
						case BiffRec.HEADER:
							if (!getDataOnly && IsSheetLoad())
								ReadHEADER(biff);

							break;
						case BiffRec.FOOTER:
							if (!getDataOnly && IsSheetLoad())
								ReadFOOTER(biff);

							break;
						case BiffRec.STRING:
							// A STRING record is read only when a FORMULA with a string result is
							// waiting for it.
							if (isStringPending)
							{
								ReadSTRING(biff, stringPendingSheet, stringPendingRow, stringPendingCol);
								isStringPending = false;
							}
							break;
						case BiffRec.SST:
							ReadSST(biff);
							break;
						case BiffRec.SUPBOOK:
							if (getFormulaFlag)
								ReadSUPBOOK(biff);
							break;
						case BiffRec.WINDOW1:
							ReadWINDOW1();

							break;
						case BiffRec.XF:
							if (!getDataOnly)
								ReadXF();

							break;
						case BiffRec.CALCCOUNT:
							if (getFormulaFlag && IsSheetLoad())
								ReadCALCCOUNT();

							break;
						case BiffRec.CALCMODE:
							if (getFormulaFlag && IsSheetLoad())
								ReadCALCMODE();

							break;
						case BiffRec.COLINFO:
							if (!getDataOnly && IsSheetLoad())
								ReadCOLINFO();

							break;
						case BiffRec.DATE1904:
							if (getDataOnly)
								break;
							Read1904();

							break;
						case BiffRec.DEFCOLWIDTH:
							if (!getDataOnly && IsSheetLoad())
								ReadDEFCOLWIDTH();

							break;
						case BiffRec.DELTA:
							if (getFormulaFlag && IsSheetLoad())
								ReadDELTA();

							break;
						case BiffRec.ITERATION:
							if (getFormulaFlag && IsSheetLoad())
								ReadITERATION();

							break;
						case BiffRec.LEFTMARGIN:
							if (!getDataOnly && IsSheetLoad())
								ReadLEFTMARGIN();

							break;
						case BiffRec.BOTTOMMARGIN:
							if (!getDataOnly && IsSheetLoad())
								ReadBOTTOMMARGIN();

							break;
						case BiffRec.PRINTGRIDLINES:
							if (!getDataOnly && IsSheetLoad())
								ReadPRINTGRIDLINES();

							break;
						case BiffRec.PRINTHEADERS:
							if (!getDataOnly && IsSheetLoad())
								ReadPRINTHEADERS();

							break;
						case BiffRec.RIGHTMARGIN:
							if (!getDataOnly && IsSheetLoad())
								ReadRIGHTMARGIN();

							break;
						case BiffRec.SETUP:
							if (!getDataOnly && IsSheetLoad())
								ReadSETUP();

							break;
						case BiffRec.TOPMARGIN:
							if (!getDataOnly && IsSheetLoad())
								ReadTOPMARGIN();

							break;
						case BiffRec.VERTICALPAGEBREAKS:
							if (!getDataOnly && IsSheetLoad())
								ReadVERTICALPAGEBREAKS();

							break;
					}
				}
				catch (Exception exc)
				{
					// Any failure inside a record reader is rethrown as an ExcelException, with
					// the original as its inner exception.
					throw new ExcelException("BiffReader.ReadRecord", exc);
				}
			}
			reader.Close();
			return readStatus;
		}
		/// <summary>
		/// Reads the chart substream just kept into its record tree and hands the chart to the
		/// host's chart reader: the chart of a chart sheet, or the next embedded chart of the sheet.
		/// </summary>
		private void ReadChartSubstream()
		{
			// The field is cleared first, so the records after this EOF are handled as the sheet's
			// own records again.
			List<IBiff8Structure> records = chartRecords;
			chartRecords = null;
			// isSheet is true only for a chart sheet: an embedded chart's BOF does not sit at a
			// BUNDLESHEET offset, so ReadBOF cleared the flag. A chart sheet is read at once.
			// Embedded charts are numbered in turn, bound to the last anchored drawing shape
			// (which is then used up), and read at their sheet's EOF.
			ChartSheetType sheetType = isSheet ? ChartSheetType.ChartSheet : ChartSheetType.EmbeddedChartSheet;
			short chartIndex = isSheet ? (short)0 : embeddedChartCount++;
			ExcelShape shape = isSheet ? null : drawingShape;
			if (shape != null)
				shape.IsChartShape = true;
			drawingShape = null;
			ChartSubstream chart = new ChartSubstream(sheet, chartIndex, sheetType, records, this, shape);
			if (isSheet)
				chart.ReadChart(biffRead.ExcelChartReader);
			else
				sheetCharts.Add(chart);
		}

		/// <summary>
		/// Hands the shapes of the sheet's embedded charts to a host that takes the sheet's shapes
		/// (and adds the charts among them itself), then reads the charts.
		/// </summary>
		private void ReadSheetCharts()
		{
			// Shapes are collected in chart order. A chart without an anchored shape is left out
			// of this list but is still read below.
			List<ExcelShape> shapes = new List<ExcelShape>();
			foreach (ChartRootContext chart in sheetCharts)
			{
				if (chart.ChartShape != null)
					shapes.Add(chart.ChartShape);
			}
			// Only a JalneFenBiffRead2 host receives the shapes, and only when there are some. The
			// charts are read either way, and the list is emptied for the next sheet.
			if (biffRead is JalneFenBiffRead2 && shapes.Count > 0)
				((JalneFenBiffRead2)biffRead).ExcelSetShapeList(sheet, shapes.ToArray());
			foreach (ChartSubstream chart in sheetCharts)
				chart.ReadChart(biffRead.ExcelChartReader);
			sheetCharts.Clear();
		}

		/// <summary>
		/// True inside a sheet substream after the first sheet BOF, when at least one BUNDLESHEET
		/// has been counted, and when either all sheets are loaded or this is the sheet asked for.
		/// </summary>
		internal bool IsSheetLoad()
		{
			if (isSheet && sheet != -1 && worksheetCount > 0)
			{
				if (excelSheetIndex == -1 ||
					sheet == excelSheetIndex)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Passes a CONTINUE record's body to the record it continues, as set in
		/// continueRecordType. Returns false when nothing is waiting for a continuation.
		/// </summary>
		internal bool ReadCONTINUE(Biff biff)
		{
			if(continueRecordType.Equals(ContinueRecordType.Empty))
			{
				return false;
			}
			switch((int)continueRecordType)
			{
				case (int)ContinueRecordType.SST:
				{
					// The body is kept whole for ProcessSST; a short read means the stream is cut
					// off, and it throws.
					byte[] buffer = reader.ReadBytes(biff.dataLen);
					if(buffer.Length != biff.dataLen)
					{
						throw new ExcelException(this.GetResourceString("errInvalidFileFormatContinue"), ExcelExceptionCode.BiffStreamError);
					}
					SSTBuffers.Add(buffer);
					break;
				}
				case (int)ContinueRecordType.TXO1:
				{
					byte[] tmpByte=null;
					string cmntStr=null;
					int byteCnt = biff.dataLen - 1;
					// The first byte tells whether the text is UTF-16; the rest of the body is the
					// text itself.
					bool isUnicode = reader.ReadByte() == 1;
					short objId=-1;
					bool smallerThanHighOrder=false;

					tmpByte = reader.ReadBytes(byteCnt);
					for(int i=0; i<byteCnt; i++)
					{
						if(tmpByte[i] > 127)
						{
							smallerThanHighOrder=true;
							break;
						}
					}

					// Single-byte text containing a byte above 127 is widened byte by byte to
					// UTF-16, so those bytes keep their code values instead of going through ASCII
					// decoding. For example, 0x41 0xE9 becomes 41 00 E9 00, which decodes to "Aé".
					if(smallerThanHighOrder && !isUnicode)
					{
						byte[] bytes = new byte[byteCnt * 2];
						for(int i=0; i<byteCnt; i++)
						{
							bytes[i*2] = tmpByte[i];
							bytes[i*2 + 1] = 0;
						}
						isUnicode = true;
						tmpByte = bytes;
					}


					if(isUnicode)
					{
						cmntStr = System.Text.Encoding.Unicode.GetString(tmpByte);
					}
					else
					{
						cmntStr = System.Text.Encoding.ASCII.GetString(tmpByte);
					}

					if(commentObjCount > 0)
					{
						// The host returns the id of the note this text belongs to. A result of -2
						// leaves the mode at TXO1, so the next CONTINUE is taken as text again.
						// Hashtable.Add throws if that id already has a text.
						objId = biffRead.ExcelGetCommentObjId();
						if(objId == -2)
							return true;
						commentObjCount--;
						txoStringTable.Add(objId, cmntStr);
					}
					// The next CONTINUE holds the text's formatting runs, which are skipped.
					continueRecordType = ContinueRecordType.TXO2;
					break;
				}
				case (int)ContinueRecordType.TXO2:
				{
					reader.ReadBytes(biff.dataLen);
					continueRecordType = ContinueRecordType.Empty;
					break;
				}
			}
			return true;

		}

		/// <summary>
		/// A value of 1 passes true to the host's 1904 setting; any other value passes false.
		/// </summary>
		internal bool Read1904()
		{
			short f_1904 = reader.ReadInt16();
			biffRead.ExcelSet1904(f_1904 == 1 ? true : false);
			return true;
		}

		/// <summary>
		/// Classifies the substream that this BOF opens. When the second field is 0x0005, the first
		/// field must be 0x0600; otherwise the read throws, with the BIFF5/7 text when the first
		/// field is 0x0500. Such a BOF also starts a new list of sheet offsets. A BOF counts as a
		/// sheet when its header starts at an offset that a BUNDLESHEET gave.
		/// </summary>
		internal bool ReadBOF(int streamPos, ref bool isSheet)
		{
			short plat = reader.ReadInt16();
			short ver = reader.ReadInt16();
			short reserved1 = reader.ReadInt16();
			short reserved2 = reader.ReadInt16();
			int dummy = reader.ReadInt32();
			long dummy2 = reader.ReadInt32();

			if (ver == 0x0005)
			{
				if (plat == 0x0600)
					sheetStreamPosList = new ArrayList();
				else
				{
					string verText = GetResourceString("errUnknownFormat");
					if (plat == 0x0500)
						verText = GetResourceString("errBiff5OrBiff7");
					throw new ExcelException(GetResourceString("errUnsupportedBiffVersion") + verText, ExcelExceptionCode.BiffStreamError);
				}
			}

			// streamPos points just past the body, so the header starts 4 plus the body length
			// before it: 20 back for a 16-byte body, 12 back for an 8-byte one. For example, a
			// BUNDLESHEET offset of 2048 and a 16-byte body give streamPos 2068, and 2068 - 20 =
			// 2048 matches.
			if (sheetStreamPosList != null && sheetStreamPosList.IndexOf(streamPos - 20) != -1)
				isSheet = true;
			else if (sheetStreamPosList != null && sheetStreamPosList.IndexOf(streamPos - 12) != -1)
				isSheet = true;
			else
				isSheet = false;

			// A sheet whose second field has bit 0x0020 set is skipped whole. A chart substream is
			// still kept, because the chart check in ReadRecord runs before skipToEOF.
			if (isSheet && (ver & 0x0020) == 0x0020)
			{
				skipToEOF = true;
				return true;
			}

			// With bits 0x0002 and 0x0004 both set, the substream is skipped and isWorkbookOrSheet
			// is left unchanged. Otherwise, bits 0x0001 and 0x0004 both set, or a sheet position,
			// mark a substream whose cells and EOFs count.
			if ((ver & 0x0006) == 0x0006)
				skipToEOF = true;
			else if ((ver & 0x0005) == 0x0005 || isSheet)
				isWorkbookOrSheet = true;
			else
				isWorkbookOrSheet = false;

			return true;
		}

		/// <summary>
		/// A value of 1 passes false for saving external links; any other value passes true.
		/// </summary>
		internal bool ReadBOOKBOOL()
		{
			short saveLinkVal = reader.ReadInt16();
			biffRead.ExcelSetSaveExtLinks(saveLinkVal == 0x0001 ? false : true);
			return true;
		}

		internal bool ReadLEFTMARGIN()
		{
			double left = reader.ReadDouble();

			biffRead.ExcelSetLeftMargin(sheet, left);
			return true;
		}

		internal bool ReadTOPMARGIN()
		{
			double top = reader.ReadDouble();

			biffRead.ExcelSetTopMargin(sheet, top);
			return true;
		}

		internal bool ReadRIGHTMARGIN()
		{
			double right = reader.ReadDouble();

			biffRead.ExcelSetRightMargin(sheet, right);
			return true;
		}

		internal bool ReadBOTTOMMARGIN()
		{
			double bottom = reader.ReadDouble();

			biffRead.ExcelSetBottomMargin(sheet, bottom);
			return true;
		}

		internal bool ReadBUNDLESHEET()
		{
			string sheetName=null;
			return ReadBUNDLESHEET(ref sheetName, false);
		}

		/// <summary>
		/// Reads a sheet's stream offset, option word and name. The offset is always recorded, so
		/// ReadBOF can recognise every sheet. When loading, sheets go to the host with their
		/// visibility, taken from the low two bits. For the name listing, the name is set to null
		/// when the type bits (mask 0x0F00) are anything other than 0, 0x0100 or 0x0200.
		/// </summary>
		internal bool ReadBUNDLESHEET(ref string sheetName, bool getNameOnly)
		{
			int sheetOffsetPos = reader.ReadInt32();
			short data = reader.ReadInt16();
			short nChars = reader.ReadByte();

			byte sheetVis = (byte)((data) & 0x03);
			bool isSheetLoaded = true;

			if (sheetStreamPosList != null)
				sheetStreamPosList.Add(sheetOffsetPos);

			ReadBiffStr(ref sheetName, nChars);

			if (!getNameOnly)
			{
				// When one sheet is asked for, sheets of type 0 or 0x0100 are counted. Every sheet
				// except the one whose count matches excelSheetIndex returns here without being
				// added.
				if (excelSheetIndex != -1)
				{
					if (((data & 0xF00) == 0) || (((data) & 0x0F00) == 0x0100))
						worksheetCount++;

					if (excelSheetIndex != worksheetCount - 1)
					{
						return isSheetLoaded;
					}
				}

				// Both branches add and count the sheet. A type other than 0 makes the result
				// false, which ReadRecord reports as BundleSheetNotWorksheet.
				if ((data & 0x0F00) == 0)
				{
					worksheetCount++;
					biffRead.ExcelAddSheet(sheetName, sheetVis);
				}
				else
				{
					worksheetCount++;
					biffRead.ExcelAddSheet(sheetName, sheetVis);
					isSheetLoaded = false;
				}
			}
			else
			{
				if ((data & 0x0F00) != 0 && (data & 0x0F00) != 0x0200 && (data & 0x0F00) != 0x0100)
					sheetName = null;
			}

			return isSheetLoaded;
		}

		internal bool ReadCALCCOUNT()
		{
			int iterations;
			iterations = reader.ReadInt16();
			biffRead.ExcelSetCalcCount(sheet, iterations);
			return true;
		}

		internal bool ReadCALCMODE()
		{
			short mode = reader.ReadInt16();
			biffRead.ExcelSetCalcMode(sheet, mode);
			return true;
		}

		/// <summary>
		/// Reads one conditional-format rule and applies it to the ranges of the preceding CONDFMT.
		/// Option bits say which blocks follow, in this order: font, border, pattern, then the two
		/// formulas. A block is present when its bit is set, while each border side and colour part
		/// is applied when its own bit is clear.
		/// </summary>
		internal bool ReadCF()
		{
			reader.ReadByte();
			byte type = reader.ReadByte();
			short cchTemplate = reader.ReadInt16();
			short cchData =  reader.ReadInt16();
			int op1 = reader.ReadInt32();
			reader.ReadBytes(2);

			byte[] template = new byte[cchTemplate];
			byte[] data = new byte[cchData];
			ExtendedFormat xfStyle = new ExtendedFormat();
			FontStyle fs = FontStyle.Regular;
			int xfindex = -1;
			int bkgdcolor = -1;

			bool f_leftBStyle = (op1 & 0x0400) == 0;
			bool f_rightBStyle = (op1 & 0x0800) == 0;
			bool f_topBStyle = (op1 & 0x1000) == 0;
			bool f_bottomBStyle = (op1 & 0x2000) == 0;
			bool f_fForeCol = (op1 & 0x10000) == 0;
			bool f_fBackCol = (op1 & 0x20000) == 0;
			bool f_fPatternInfo = (op1 & 0x40000) == 0;
			bool f_fFont = (op1 & 0x4000000) == 0x04000000;
			bool f_fBorder = (op1 & 0x10000000) == 0x10000000;
			bool f_fPattern = (op1 & 0x20000000) == 0x20000000;
			if (f_fFont)
			{
				// The font block starts with 64 bytes that are skipped.
				reader.ReadBytes(64);

				xfindex = reader.ReadInt32();
				int fontOption = reader.ReadInt32();
				short weight = reader.ReadInt16();
				reader.ReadInt16();
				byte underline = reader.ReadByte();
				reader.ReadBytes(3);
				int fontColor = reader.ReadInt32();
				reader.ReadBytes(4); //reserved
				int optionFlag = reader.ReadInt32();
				bool f_isWeightSet = (optionFlag & 0x0002) == 0;
				uint reserved = reader.ReadUInt32();
				bool f_isUnderlineSet = (reader.ReadUInt32() == 0);
				reader.ReadBytes(16); //reserved
				reader.ReadBytes(2); // skip

				// Any value other than -1 is divided by 20 before it is passed on: 240 gives 12.
				if (xfindex != -1)
				{
					xfindex /= 20;
				}

				// Italic and bold are taken only when option bit 0x0002 is clear, and bold needs a
				// weight of exactly 700.
				if (f_isWeightSet)
				{
					if ((fontOption & 0x0002) == 0x02)
						fs |= FontStyle.Italic;
					if (weight == 700)
						fs |= FontStyle.Bold;
				}
				if (f_isUnderlineSet && (underline != 0))
				{
					fs |= FontStyle.Underline;
				}
				if (fontColor != -1)
				{
					xfStyle.ForeColor = Utilities.ColorFromIndex(fontColor, 0xff, this.palette);
				}

			}


			if (f_fBorder)
			{
				short linestyle = reader.ReadInt16();
				int color = reader.ReadInt32();
				xfStyle.BorderSet = true;
				reader.ReadBytes(2); //reserved

				// Indexed by LineType. Each side's style is a four-bit nibble of linestyle, and
				// its colour a seven-bit field of color: left in bits 0-6, right 7-13, top 16-22,
				// bottom 23-29. For example, linestyle 0x0021 gives left 1 and right 2.
				int[] borderStyle = new int[5];
				Color[] borderColor = new Color[5];

				if (f_leftBStyle)
				{
					borderStyle[(int)LineType.Left] = linestyle & 0x000F;
					borderColor[(int)LineType.Left] = Utilities.ColorFromIndex(color & 0x7f, 0xff, this.palette);
				}
				if (f_rightBStyle)
				{
					borderStyle[(int)LineType.Right] = (linestyle & 0x00F0) >> 4;
					borderColor[(int)LineType.Right] = Utilities.ColorFromIndex((color & 0x3F80) >> 7, 0xff, this.palette);
				}
				if (f_topBStyle)
				{
					borderStyle[(int)LineType.Top] = (linestyle & 0x0F00) >> 8;
					borderColor[(int)LineType.Top] = Utilities.ColorFromIndex((color & 0x7F0000) >> 16, 0xff, this.palette);
				}
				if (f_bottomBStyle)
				{
					borderStyle[(int)LineType.Bottom] = (linestyle & 0xF000) >> 12;
					borderColor[(int)LineType.Bottom] = Utilities.ColorFromIndex((color & 0x3F800000) >> 23, 0xff, this.palette);
				}

				xfStyle.SetBorderStyle(borderStyle);
				xfStyle.SetBorderColor(borderColor);

			}
			if (f_fPattern)
			{
				// The pattern index sits in the top six bits of the first word. It picks the alpha
				// passed to ColorFromIndex: 0xFF for 0 and 1, fixed lower values for 2, 3, 4, 17
				// and 18, and 0x8C for any other index.
				int pattern = reader.ReadInt16() >> 10;
				short color = reader.ReadInt16();

				int fillLevel = 255;
				switch (pattern)
				{
					case 1:
						fillLevel = 0xFF;
						break;
					case 3:
						fillLevel = 0xA0;
						break;
					case 2:
						fillLevel = 0x8C;
						break;
					case 4:
						fillLevel = 0x32;
						break;
					case 17:
						fillLevel = 0x14;
						break;
					case 18:
						fillLevel = 0x0A;
						break;
					case 0:
						fillLevel = 0xFF;
						break;
					default:
						fillLevel = 0x8C;
						break;
				}

				if (f_fForeCol)
				{
					bkgdcolor = pattern & 0xFC00;
				}
				if (f_fBackCol)
				{
					xfStyle.BackForeColor = Utilities.ColorFromIndex(color & 0x7F, fillLevel, this.palette);
				}
				// When both colour bits are clear, the colour from bits 7-13 replaces the one from
				// bits 0-6.
				if (f_fPatternInfo)
				{
					xfStyle.BackForeColor = Utilities.ColorFromIndex((color & 0x3F80) >> 7, fillLevel, this.palette);
				}
			}
			// The two formulas are passed to the host as raw bytes, together with the rule's type.
			template = reader.ReadBytes(cchTemplate);
			data = reader.ReadBytes(cchData);

			biffRead.ExcelSetConditionalFormat(sheet, firstRows, lastRows, firstCols, lastCols, type, xfStyle,
				f_fFont, fs, xfindex, bkgdcolor, template, data);
			return true;
		}

		/// <summary>
		/// Reads the ranges that the following CF rules apply to, one entry per range in each of
		/// the four arrays. The header words between the rule count and the range count are
		/// skipped.
		/// </summary>
		internal bool ReadCONDFMT()
		{
			conditionalFormatsCount = reader.ReadUInt16();
			reader.ReadInt16();
			reader.ReadUInt16();
			reader.ReadUInt16();
			reader.ReadUInt16();
			reader.ReadUInt16();
			ushort nocf = reader.ReadUInt16();
			firstRows = new int[nocf];
			lastRows = new int[nocf];
			firstCols = new int[nocf];
			lastCols = new int[nocf];
			for (ushort i = 0; i < nocf; i++)
			{
				firstRows[i] = reader.ReadUInt16();
				lastRows[i] = reader.ReadUInt16();
				firstCols[i] = reader.ReadUInt16();
				lastCols[i] = reader.ReadUInt16();
			}

			return true;
		}

		internal bool ReadDEFCOLWIDTH()
		{
			short width = reader.ReadInt16();
			// The width is multiplied by 8 before it goes to the host: 8 becomes 64.
			biffRead.ExcelSetDefColWidth(sheet, (short)(width * 8));
			return true;
		}

		internal bool ReadDEFAULTROWHEIGHT()
		{
			short option = reader.ReadInt16();
			short height = reader.ReadInt16();
			biffRead.ExcelSetDefaultRowHeight(sheet, height);
			return true;
		}

		internal bool ReadDIMENSIONS()
		{
			int firstRow = reader.ReadInt32();
			int lastRow = reader.ReadInt32();
			short firstCol = reader.ReadInt16();
			short lastCol = reader.ReadInt16();

			// An extent whose first and last are both 0 is widened to one row or column, so a
			// sheet with no cells still reports one row and one column.
			if(lastRow == 0 && firstRow == lastRow)
			{
				lastRow = firstRow + 1;
			}
			if(lastCol == 0 && firstCol == lastCol)
			{
			lastCol = (short)(firstCol + 1);
			}
			reader.BaseStream.Seek(2, SeekOrigin.Current); // skip reserved

			biffRead.ExcelSetDimensions(sheet, firstRow, lastRow, firstCol, lastCol);
			return true;
		}

		/// <summary>
		/// Joins two bytes little-endian: (0x34, 0x12) gives 0x1234. The four-byte overload joins
		/// two such halves the same way.
		/// </summary>
		private int GetInt(byte b1, byte b2)
		{
			int i1 = b1 & 0xff;
			int i2 = b2 & 0xff;
			return (i2 << 8) | i1;
		}

		private int GetInt(byte b1, byte b2, byte b3, byte b4)
		{
			int i1 = GetInt(b1, b2);
			int i2 = GetInt(b3, b4);
			return (i2 << 16) | i1;
		}

		/// <summary>
		/// Reads a data-validation record and passes list validations to the host, cell by cell.
		/// Only type 3 in the low four bits of the options is handled. After four strings, the list
		/// source is taken from the formula's first token: a literal list, a range, or a defined
		/// name that resolves to a range. Other tokens leave the source at -1, and an error token
		/// or a name without an expression sends nothing.
		/// </summary>
		internal bool ReadDV(Biff biff)
		{
			//some info that biff 2.0 doc missed out
			//see the biff 5.0 specs
			byte[] buffer = reader.ReadBytes(biff.dataLen);
			int tmp = 0;
			int option = GetInt(buffer[tmp], buffer[tmp + 1], buffer[tmp + 2], buffer[tmp + 3]);
			tmp += 4;
			int obj = option & 0x0F;
			if (3 != obj)//just handle the list form only
				return true;
			// Each of the four strings is a two-byte length followed, when non-zero, by a flag
			// byte and the characters: one byte each if the flag is 0, two otherwise.
			int strLen = GetInt(buffer[tmp], buffer[tmp + 1]);
			tmp += 2;
			if (strLen > 0)
			{
				if (buffer[tmp] == 0) tmp += strLen + 1;
				else tmp += strLen * 2 + 1;
			}
			strLen = GetInt(buffer[tmp], buffer[tmp + 1]);
			tmp += 2;
			if (strLen > 0)
			{
				if (buffer[tmp] == 0) tmp += strLen + 1;
				else tmp += strLen * 2 + 1;
			}
			strLen = GetInt(buffer[tmp], buffer[tmp + 1]);
			tmp += 2;
			if (strLen > 0)
			{
				if (buffer[tmp] == 0) tmp += strLen + 1;
				else tmp += strLen * 2 + 1;
			}
			strLen = GetInt(buffer[tmp], buffer[tmp + 1]);
			tmp += 2;
			if (strLen > 0)
			{
				if (buffer[tmp] == 0) tmp += strLen + 1;
				else tmp += strLen * 2 + 1;
			}
			// The formula's size and two more bytes come before the formula's first token.
			int smallBuf = GetInt(buffer[tmp], buffer[tmp + 1]);
			tmp += 2;
			tmp += 2;

			string[] _strs = null;
			int firstRow = -1;
			int lastRow = -1;
			int firstCol = -1;
			int lastCol = -1;
			int fsheet = this.sheet;
			bool frColRelative = false;
			bool frRowRelative = false;
			bool lrColRelative = false;
			bool lrRowRelative = false;
			byte exprType = buffer[tmp++];
			bool invalidFormula = false;

			// A literal list is one string whose items are separated by NUL characters: "Yes\0No"
			// gives the items Yes and No.
			if (0x17 == exprType)
			{ //string
				int len = buffer[tmp];
				tmp++;
				bool isUnicode = (buffer[tmp] == 0 ? false : true);
				tmp++;
				byte[] vals = new byte[isUnicode ? 2 * len : len];
				Array.Copy(buffer, tmp, vals, 0, (isUnicode ? 2 * len : len));
				tmp += (isUnicode ? 2 * len : len);
				char[] chs = new char[len];
				for (int i = 0; i < len; i++)
				{
					if (isUnicode)
					{
						chs[i] = (char)GetInt(vals[2 * i],vals[2 * i + 1]);
					}
					else
					{
						chs[i] = (char)vals[i];
					}
				}
				string ret = new string(chs);
				_strs = ret.Split(new char[] { '\0' });
			}
			else if (0x25 == exprType)
			{ //cell range
				firstRow = GetInt(buffer[tmp], buffer[tmp + 1]);
				tmp += 2;
				lastRow = GetInt(buffer[tmp], buffer[tmp + 1]);
				tmp += 2;
				int col = GetInt(buffer[tmp], buffer[tmp + 1]);
				// Each column word keeps the column in its low 14 bits. Bit 0x8000, held in the
				// ColRelative flags, makes the row move with the target cell; bit 0x4000 does the
				// same for the column.
				firstCol = col & 0x3FFF;
				frColRelative = (col & 0x8000) == 0x8000;
				frRowRelative = (col & 0x4000) == 0x4000;
				tmp += 2;
				col = GetInt(buffer[tmp], buffer[tmp + 1]);
				lastCol = col & 0x3FFF;
				lrColRelative = (col & 0x8000) == 0x8000;
				lrRowRelative = (col & 0x4000) == 0x4000;
				tmp += 2;
			}
			else if (0x23 == exprType)
			{ //name
				int nameIndex = GetInt(buffer[tmp], buffer[tmp + 1]); tmp += 2;
				tmp += 2;
				// Name indexes are 1-based into customNameList. A built-in name has a null
				// expression, which makes the formula invalid.
				object[] name = (object[])this.customNameList[nameIndex - 1];
				byte[] nameExps = (byte[])name[1];
				if (null != nameExps && nameExps.Length > 0)
				{
					//just take the 5 rekords form, _strs is a list of sting then
					bool arrayExp = nameExps[0] == 0x3B;
					bool cellExp = nameExps[0] == 0x3A;
					// The name's own first token decides the shape: 0x3B gives a sheet, rows and
					// columns; 0x3A gives a single cell. The sheet is the first tab of the
					// externSheet entry at the token's index.
					if (arrayExp)
					{
						int idx = GetInt(nameExps[1], nameExps[2]);
						int sheetIdx = Convert.ToInt32(((object[])this.externSheet[idx])[0]);
						fsheet = sheetIdx;
						firstRow = GetInt(nameExps[3], nameExps[4]);
						lastRow = GetInt(nameExps[5], nameExps[6]);
						int col = GetInt(nameExps[7], nameExps[8]);
						frColRelative = (col & 0x8000) == 0x8000;
						frRowRelative = (col & 0x4000) == 0x4000;
						firstCol = col & 0x3FFF;
						col = GetInt(nameExps[9], nameExps[10]);
						lrColRelative = (col & 0x8000) == 0x8000;
						lrRowRelative = (col & 0x4000) == 0x4000;
						lastCol = col & 0x3FFF;
					}
					else if (cellExp)
					{
						int idx = GetInt(nameExps[1], nameExps[2]);
						int sheetIdx = Convert.ToInt32(((object[])this.externSheet[idx])[0]);
						fsheet = sheetIdx;
						firstRow = GetInt(nameExps[3], nameExps[4]);
						lastRow = firstRow;
						int col = GetInt(nameExps[5], nameExps[6]);
						frColRelative = (col & 0x8000) == 0x8000;
						lrColRelative = frColRelative;
						frRowRelative = (col & 0x4000) == 0x4000;
						lrRowRelative = frRowRelative;
						firstCol = col & 0x3FFF;
						lastCol = firstCol;
					}
				}
				else
				{
					invalidFormula = true;
				}
			}
			else if (0x2D == exprType)
			{ //list2d
				firstRow = GetInt(buffer[tmp], buffer[tmp + 1]);
				tmp += 2;
				lastRow = GetInt(buffer[tmp], buffer[tmp + 1]);
				tmp += 2;
				int col = GetInt(buffer[tmp], buffer[tmp + 1]);
				tmp += 2;
				frColRelative = (col & 0x8000) == 0x8000;
				frRowRelative = (col & 0x4000) == 0x4000;
				firstCol = col & 0x3FFF;
				col = GetInt(buffer[tmp], buffer[tmp + 1]);
				tmp += 2;
				lrColRelative = (col & 0x8000) == 0x8000;
				lrRowRelative = (col & 0x4000) == 0x4000;
				lastCol = col & 0x3FFF;
			}
			else if (0x24 == exprType)
			{ //array
				firstRow = GetInt(buffer[tmp], buffer[tmp + 1]);
				tmp += 2;
				int col = GetInt(buffer[tmp], buffer[tmp + 1]);
				tmp += 2;
				frColRelative = (col & 0x8000) == 0x8000;
				frRowRelative = (col & 0x4000) == 0x4000;
				firstCol = col & 0x3FFF;
				lastRow = firstRow;
				lastCol = firstCol;
				lrColRelative = frColRelative;
				lrRowRelative = frRowRelative;
			}
			else if (0x2C == exprType)
			{//Int
				firstRow = GetInt(buffer[tmp], buffer[tmp + 1]);
				tmp += 2;
				lastRow = firstRow;
				int col = GetInt(buffer[tmp], buffer[tmp + 1]);
				tmp += 2;
				frColRelative = (col & 0x8000) == 0x8000;
				lrColRelative = frColRelative;
				frRowRelative = (col & 0x4000) == 0x4000;
				lrRowRelative = frRowRelative;
				firstCol = col & 0x3FFF;
				lastCol = firstCol;
			}
			else if (0x2B == exprType)
			{//area err
				invalidFormula = true;
			}


			if (!invalidFormula)
			{
				// Four bytes after the formula are skipped, then comes the count of ranges the
				// validation covers.
				tmp += 4;
				int crelcount = IntegerHelper.GetInt(buffer[tmp], buffer[tmp + 1]); tmp += 2;
				//skip "part 4" of rekord
				ArrayList cellsinfo = new ArrayList();
				for (int cr = 0; cr < crelcount; cr++)
				{
					object[] cellrel = new object[4];
					cellrel[0] = GetInt(buffer[tmp], buffer[tmp + 1]);
					tmp += 2;
					cellrel[1] = GetInt(buffer[tmp], buffer[tmp + 1]);
					tmp += 2;
					cellrel[2] = GetInt(buffer[tmp], buffer[tmp + 1]);
					tmp += 2;
					cellrel[3] = GetInt(buffer[tmp], buffer[tmp + 1]);
					tmp += 2;
					cellsinfo.Add(cellrel);
				}

				for (int d = 0; d < cellsinfo.Count; d++)
				{
					object[] info = (object[])cellsinfo[d];
					int rfirstRow = (int)info[0];
					int rlastRow = (int)info[1];
					int rfirstCol = (int)info[2];
					int rlastCol = (int)info[3];
					for (int r = rfirstRow; r <= rlastRow; r++)
					{
						for (int c = rfirstCol; c <= rlastCol; c++)
						{
							int trfirstRow = firstRow;
							int trfirstCol = firstCol;
							int trlastRow = lastRow;
							int trlastCol = lastCol;
							// Relative offsets are stored wrapped, so a column above 255, or a row
							// above 65535, once the cell is added, is brought back by 256 or
							// 65536. For example, a relative column stored as 255 at cell column 3
							// gives 255 + 3 > 255, so the result is 255 - 256 + 3 = 2.
							if (frRowRelative && trfirstCol + c > 255)
							{
								trfirstCol -= 256;
							}
							if (lrRowRelative && trlastCol + c > 255)
							{
								trlastCol -= 256;
							}
							if (frColRelative && trfirstRow + r > 65535)
							{
								trfirstRow -= 65536;
							}
							if (lrColRelative && trlastRow + r > 65535)
							{
								trlastRow -= 65536;
							}

							if (frColRelative)
							{
								trfirstRow += r;
							}
							if (lrColRelative)
							{
								trlastRow += r;
							}
							if (frRowRelative)
							{
								trfirstCol += c;
							}
							if (lrRowRelative)
							{
								trlastCol += c;
							}
							// The host gets one call per target cell: the source range moved to
							// that cell, plus the cell itself as a one-cell range.
							ArrayList _cells = new ArrayList();
							ArrayList _cellsinfo = new ArrayList();
							_cellsinfo.Add(trfirstRow);
							_cellsinfo.Add(trlastRow);
							_cellsinfo.Add(trfirstCol);
							_cellsinfo.Add(trlastCol);
							_cells.Add(new object[] { r, r, c, c });
							biffRead.ExcelSetValidationData(this.sheet, fsheet, _cellsinfo, _strs, _cells);
						}
					}
				}
			}


			return true;
		}

		internal bool ReadDELTA()
		{
			double delta = reader.ReadDouble();
			biffRead.ExcelSetDelta(sheet, delta);
			return true;
		}

		internal bool ReadEXTERNCOUNT()
		{
			reader.ReadInt32();
			return true;
		}

		/// <summary>
		/// Reads only the name of an external name. The option word and four bytes are skipped, the
		/// name has a one-byte length, and the expression after it, with its two-byte length, is
		/// skipped.
		/// </summary>
		internal bool ReadEXTERNNAME()
		{
			reader.ReadInt16();

			// drop xref and itab
			reader.ReadBytes(4);

			string nameStringSrc = null;
			ReadBiffStrEx(ref nameStringSrc, 1);

			short n = reader.ReadInt16();
			reader.ReadBytes(n);
			biffRead.ExcelSetExternName(nameStringSrc);
			return true;
		}

		/// <summary>
		/// Reads each reference of the record and sends it to the host in order. Tabs of -1 send an
		/// empty reference, and a first tab of -2 a workbook-level one. Any other pair is a sheet
		/// range: local when its supporting workbook has no file name, otherwise given by sheet
		/// names from that workbook.
		/// </summary>
		internal bool ReadEXTERNSHEET()
		{
			ushort cRef = reader.ReadUInt16();

			for (int i = 0; i < cRef; i++)
			{
				short itabSupbook = reader.ReadInt16();
				short itabFirst = reader.ReadInt16();
				short itabLast = reader.ReadInt16();

				SupBook supbook=null;
				if (itabSupbook < supBookList.Count)
				{
					supbook=(SupBook)supBookList[itabSupbook];
				}
				if(itabFirst==-1 || itabLast==-1)
				{
					biffRead.ExcelSetExternSheet2(null, null, null);
				}
				else if (itabFirst == -2)
				{
					if(supbook==null || supbook.fileName==null || supbook.fileName.Length==0)
					{	// self reference
						biffRead.ExcelSetSupbook2((short)supbook.sheetCount, supBookList);
						biffRead.ExcelSetExternSheet2(null, null, null);
					}
					else
					{
						biffRead.ExcelSetExternSheet2(null, null, null);
					}
				}
				else
				{
					// Sheet ranges are also kept in externSheet for ReadDV's name lookup.
					externSheet.Add(new object[] { itabFirst, itabLast });
					if(supbook==null || supbook.fileName==null || supbook.fileName.Length==0)
					{
						biffRead.ExcelSetExternSheet2(itabFirst, itabLast);
					}
					else
					{
						biffRead.ExcelSetExternSheet2(supbook.fileName, (string)supbook.sheetNames[itabFirst], (string)supbook.sheetNames[itabLast]);
					}
				}
			}
			return true;
		}

		internal bool ReadFILEPASS()
		{
			return biffRead.ExcelSetFilePass();
		}

		/// <summary>
		/// Builds a System.Drawing.Font from the record and stores it with its colour index; the
		/// first font also sets charWidth. The height is divided by 20 to give points, so 200 gives
		/// a 10-point font; heights below 1 are raised to 1.
		/// </summary>
		internal bool ReadFONT()
		{
			short ht = reader.ReadInt16();
			short flags = reader.ReadInt16();
			bool f_italic = (flags & 0x0002) == 0x02;
			bool f_strikeout = (flags & 0x0008) == 0x08;
			short bFontColor = reader.ReadInt16();
			short bFontWeight = reader.ReadInt16();
			reader.ReadInt16();
			byte underline = reader.ReadByte();
			byte reserved = reader.ReadByte();
			byte bFontFamily = reader.ReadByte();

			reader.BaseStream.Seek(1, SeekOrigin.Current); //skip reserved

			string fontName=null;
			ReadBiffStrEx(ref fontName, 1);

			// 現在の言語セッティングのデフォルトフォントを適用
			if (fontName.Length == 0)
			{
				// An empty name gets a default font chosen by the low byte of the current
				// culture's LCID: one font for 0x11, and the same other font for 0x09 and
				// everything else.
				int LCID = System.Globalization.CultureInfo.CurrentCulture.LCID;
				if ((LCID & 0xff) == 0x09)
				{
					fontName = "MS Sans Serif";
				}
				else if ((LCID & 0xff) == 0x11)
				{
					fontName = "ＭＳ Ｐゴシック";
				}
				// Default Fonts
				else
				{
					fontName = "MS Sans Serif";
				}
			}

			FontStyle style = FontStyle.Regular;
			// That one font name is always italic, and its record's style bits are ignored. For
			// any other font, a weight above 400 means bold.
			if (fontName.Equals("Monotype Corsiva"))
			{
				style = FontStyle.Italic;
			}
			else
			{
				style = (f_italic ? FontStyle.Italic : 0) | (f_strikeout ? FontStyle.Strikeout : 0) | (underline != 0 ? FontStyle.Underline : 0) | (bFontWeight > 400 ? FontStyle.Bold : 0);
			}
			if (ht < 1)
			{
				ht = 1;
			}


			Font f = new Font(fontName, (float)ht / 20, style, GraphicsUnit.Point, bFontFamily);

			fontList.Add(f);
			fontColorList.Add(bFontColor);

			bool useCache=false;

			// The host says whether a cached width applies; if so, charWidth is set to 6 instead
			// of being measured.
			biffRead.ExcelGetFontInfo(ref useCache);

			if(charWidth==0)
			{
				if(!useCache)
				{
					// Measures the digit 0 on a screen graphics context with typographic
					// formatting and anti-aliased text, rounded to whole pixels. This runs only
					// while charWidth is 0, so only for the first font.
					Graphics graphicsObj = Graphics.FromHwnd(IntPtr.Zero);
					StringFormat sf = StringFormat.GenericTypographic;
					sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
					graphicsObj.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
					SizeF curStringSize = graphicsObj.MeasureString("0", f, 999, sf);
					charWidth = (int)Math.Round(curStringSize.Width);
					graphicsObj.Dispose();
				}
				else
				{
					charWidth=6;
				}
			}
			return true;
		}

		internal bool ReadFORMAT()
		{
			short indexCode = reader.ReadInt16();
			string codeStr = null;

			// Codes below 0xa4 are not stored. Hashtable.Add throws if the same code is read
			// twice.
			if (indexCode >= 0xa4)
			{
				ReadBiffStrEx(ref codeStr, 2);
				formatTable.Add(indexCode, codeStr);
			}
			return true;
		}

		internal bool ReadITERATION()
		{
			short on = reader.ReadInt16();
			biffRead.ExcelSetIteration(sheet, on);
			return true;
		}

		/// <summary>
		/// Reads a defined name and appends exactly one entry to customNameList per NAME record, so
		/// a name's position there is its 1-based index in formulas minus one. A built-in name is
		/// identified by a one-byte code, and three of these codes store their expression
		/// elsewhere, keyed by the sheet that itab gives.
		/// </summary>
		internal bool ReadNAME()
		{
			int grbit = reader.ReadInt16(); // Option flags
			reader.ReadByte(); // keyboard shortcut
			int nameLength = reader.ReadByte();
			int formulaLength = reader.ReadInt16();
			reader.ReadInt16();
			int itab = reader.ReadInt16();
			reader.ReadByte(); // menu fonts
			reader.ReadByte(); // description text
			reader.ReadByte(); // help topic text
			reader.ReadByte(); // status bar text

			// defined name stuff
			string name = null;
			byte[] nameParsedExpression = null;
			object[] data = new object[2];

			if ((grbit & 0x0020) == 0x0020)		// if fbuiltIn
			{
				// FormulaName is an index...do lookup.
				reader.ReadByte(); // skip first formula byte
				byte index = reader.ReadByte();
				short localitab;
				switch (index)
				{
					case 0x0000:
						name = "Consolidate_Area";
						break;
					case 0x0001:
						name = "Auto_Open";
						break;
					case 0x0002:
						name = "Auto_Close";
						break;
					case 0x0003:
						name = "Extract";
						break;
					case 0x0004:
						name = "Database";
						break;
					case 0x0005:
						name = "Criteria";
						break;
					case 0x0006:
						name = "Print_Area";
						nameParsedExpression = reader.ReadBytes(formulaLength);
						printAreaList.Add(nameParsedExpression);
						break;
					case 0x0007:
						// itab is 1-based, so localitab is the sheet index: itab 1 is sheet 0.
						localitab = (short)(itab - 1);
						nameParsedExpression = reader.ReadBytes(formulaLength);
						name = "Print_Titles";
						if (printTitlesTable.Contains(localitab))
						{
							printTitlesTable[localitab] = nameParsedExpression;
						}
						else
							printTitlesTable.Add(localitab, nameParsedExpression);
						break;
					case 0x0008:
						name = "Recorder";
						break;
					case 0x0009:
						name = "Data_Form";
						break;
					case 0x000a:
						name = "Auto_Activate";
						break;
					case 0x000b:
						name = "Auto_Deactivate";
						break;
					case 0x000c:
						name = "Sheet_Title";
						break;
					case 0x000d:
						name = "_FilterDatabase";
						// The autofilter area of sheet itab - 1, read by ReadSubstreamEnd at that
						// sheet's EOF.
						filterDatabaseTable[(short)(itab - 1)] = reader.ReadBytes(formulaLength);
						break;
				}
				data[0] = null;
				data[1] = null;
			}
			else
			{
				ReadBiffStr(ref name, 0, nameLength);
				nameParsedExpression = reader.ReadBytes(formulaLength);

				data[0] = name;
				data[1] = nameParsedExpression;
			}

			// A name with a non-zero itab is also passed on as an extern name; built-in codes
			// without a case above pass null.
			if (itab != 0)
				biffRead.ExcelSetExternName(name);

			customNameList.Add(data);

			return true;
		}

		/// <summary>
		/// Hands a cell note to the host with the text stored under the note's object id; a missing
		/// text gives null. A show value of 2 means the note is visible.
		/// </summary>
		internal bool ReadNOTE()
		{
			short row = reader.ReadInt16();
			short col = reader.ReadInt16();
			short show = reader.ReadInt16();
			short objId = reader.ReadInt16();
			reader.ReadInt16();

			bool f_show = show == 0x0002;
			biffRead.ExcelSetCellNote(sheet, row, col, f_show, (string)txoStringTable[objId]);
			// A host that places its notes (JalneFenRead3) gets the note's shape and cell anchor.
			ExcelShape noteShape;
			if (biffRead is JalneFenRead3 && noteShapes.TryGetValue(objId, out noteShape))
				((JalneFenRead3)biffRead).ExcelSetStickyNoteShapeInfo(sheet, noteShape, row, col);
			return true;
		}

		/// <summary>
		/// Reads the shape containers of a drawing record of the sheet. The first drawing record
		/// opens the drawing and its shape group; each record ends with the shape of the object
		/// whose OBJ record (and chart substream) follows; a note's shape ends in its text box, which
		/// opens the next drawing record. The last shape with a cell anchor is kept.
		/// </summary>
		internal bool ReadMSODRAWING(Biff biff)
		{
			// Walks 8-byte OfficeArt headers in buffer (type at bytes 2-3, length at bytes 4-7)
			// and stops when fewer than 8 bytes remain.
			int offset = 0;
			while (offset + 8 <= biff.dataLen)
			{
				OfficeArtRecordType type = (OfficeArtRecordType)BitConverter.ToUInt16(buffer, offset + 2);
				int length = BitConverter.ToInt32(buffer, offset + 4);
				// Containers are stepped into rather than over, so their children are visited. For
				// example, a DrawingContainer at offset 0 moves to 8, and a ShapeContainer of
				// length 100 at 8 is parsed and then skipped to 116.
				if (type == OfficeArtRecordType.DrawingContainer || type == OfficeArtRecordType.ShapeGroupContainer)
				{
					// Into the container: its children follow, here or in the next drawing records.
					offset += 8;
					continue;
				}
				if (type == OfficeArtRecordType.ShapeContainer)
				{
					OfficeArtSpContainer container = new OfficeArtSpContainer(ClientAnchorType.Sheet);
					container.Read(new BinaryReader(new MemoryStream(buffer, offset, biff.dataLen - offset)));
					// Only a shape with properties and a sheet anchor replaces drawingShape, so
					// the last such shape in the record wins.
					if (container.shapeProp != null && container.clientAnchor is OfficeArtClientAnchorSheet)
						drawingShape = ReadDrawingShape(container);
				}
				offset += 8 + length;
			}
			return true;
		}

		/// <summary>The shape of a chart's or note's drawing object: its id, type, name and cell anchor.</summary>
		private static ExcelShape ReadDrawingShape(OfficeArtSpContainer container)
		{
			OfficeArtClientAnchorSheet anchor = (OfficeArtClientAnchorSheet)container.clientAnchor;
			ExcelChartShape shape = new ExcelChartShape();
			shape.Id = (int)container.shapeProp.spid;
			shape.Type = container.shapeProp.ShapeType;
			shape.Anchor = anchor.Anchor;
			shape.Left_New = anchor.Left_New;
			shape.LeftOffset = anchor.LeftOffset;
			shape.Top_New = anchor.Top_New;
			shape.TopOffset = anchor.TopOffset;
			shape.Right_New = anchor.Right_New;
			shape.RightOffset = anchor.RightOffSet;
			shape.Bottom_New = anchor.Bottom_New;
			shape.BottomOffset = anchor.BottomOffset;
			shape.Left = anchor.Left;
			shape.Top = anchor.Top;
			shape.Right = anchor.Right;
			shape.Bottom = anchor.Bottom;
			int op;
			bool fBid;
			byte[] name;
			// The shape's name is a UTF-16 property, with trailing NULs trimmed.
			if (container.shapePrimaryOptions != null
				&& container.shapePrimaryOptions.PropertyTable.GetProperty(OfficeArtFOPTEOPID.NAME, out op, out fBid, out name) && name != null)
				shape.Name = System.Text.Encoding.Unicode.GetString(name).TrimEnd('\0');
			return shape;
		}

		/// <summary>
		/// Looks at the first sub-record of an OBJ record. When that is 0x0015 and the object type
		/// is 0x19, the object is a note: its id goes to the host, noteShapes pairs it with the
		/// last drawing shape, and one more note text is expected from TXO.
		/// </summary>
		internal bool ReadOBJ()
		{
			short subRecType = reader.ReadInt16();
			if(subRecType == 0x0015)
			{
				// Size of the following section of the OBJ record
				reader.ReadInt16();
				short opcode = reader.ReadInt16();
				short objId = reader.ReadInt16();

				if(opcode == 0x19)
				{
					noteShapes[objId] = drawingShape;
					biffRead.ExcelSetCommentObjId(objId);
					commentObjCount++;
				}
			}
			return true;
		}

		/// <summary>
		/// A palette with any count other than 56 entries is ignored, and palette keeps its earlier
		/// value.
		/// </summary>
		internal bool ReadPALETTE()
		{
			short colorLen = reader.ReadInt16();
			if( colorLen == 56 )
			{
				palette = new byte[56,4];
				for(int i=0; i<56; ++i)
				{
					palette[i,0] = reader.ReadByte();
					palette[i,1] = reader.ReadByte();
					palette[i,2] = reader.ReadByte();
					reader.ReadByte();
				}
			}
			return true;
		}

		internal bool ReadPANE()
		{
			ushort x = reader.ReadUInt16();
			ushort y = reader.ReadUInt16();
			ushort rw = reader.ReadUInt16();
			ushort col = reader.ReadUInt16();
			ushort pnnAct = reader.ReadUInt16();
			biffRead.ExcelSetPane(sheet, x, y, rw, col, pnnAct, this.isPanesFrozen);
			return true;
		}

		internal bool ReadPASSWORD()
		{
			// Kept for ReadSubstreamEnd and also sent to the host at once, flagged as a sheet or
			// workbook password.
			int wPassword = reader.ReadUInt16();
			passwordKey = wPassword;
			biffRead.ExcelSetPassword(isSheet, wPassword);
			return true;
		}

		internal bool ReadSCL()
		{
			float num = Convert.ToSingle(reader.ReadInt16(), System.Globalization.CultureInfo.InvariantCulture);
			float den = Convert.ToSingle(reader.ReadInt16(), System.Globalization.CultureInfo.InvariantCulture);
			// The zoom is numerator over denominator: 3 and 4 give 0.75.
			float zoom = num / den;
			biffRead.ExcelSetZoom(sheet, zoom);
			return true;
		}

		/// <summary>The tab colour of the sheet.</summary>
		internal bool ReadSHEETEXT()
		{
			SheetExt ext = new SheetExt();
			ext.Read(reader);
			biffRead.ExcelSetSheetTabColor(sheet, ext.TabColor);
			return true;
		}

		/// <summary>
		/// The criteria of one column of the autofilter: the string its first condition compares
		/// with (empty for a condition of another kind).
		/// </summary>
		internal bool ReadAUTOFILTER()
		{
			// Two 10-byte conditions follow the entry index and the option word. When the first
			// condition has type 0x06 and a non-zero length at its byte 6, its string comes after
			// both conditions. Entries beyond the AUTOFILTERINFO count are ignored.
			ushort entry = reader.ReadUInt16();
			reader.ReadUInt16();
			byte[] first = reader.ReadBytes(10);
			reader.ReadBytes(10);
			string text = null;
			if (first[0] == 0x06 && first[6] > 0)
				ReadBiffStr(ref text, first[6]);
			if (entry < autoFilterCriteria.Count)
				autoFilterCriteria[entry] = text ?? string.Empty;
			return true;
		}

		/// <summary>
		/// At the EOF of the workbook globals or of a sheet: a host that takes protection gets the
		/// locks and password of the workbook or of a protected sheet (objects and scenarios as
		/// read; a sheet protected in this format locks all else but selecting cells), a host that
		/// takes autofilters the sheet's autofilter over the area of its _FilterDatabase name.
		/// </summary>
		private void ReadSubstreamEnd()
		{
			IProtectionSupport protection = biffRead as IProtectionSupport;
			// The password word is split high byte first: 0xCC3D becomes { 0xCC, 0x3D }.
			byte[] password = passwordKey == 0 ? null : new byte[] { (byte)(passwordKey >> 8), (byte)passwordKey };
			// A sheet goes to the host only when it is protected; the globals go when protected or
			// window-locked. All locks are then cleared for the next substream.
			if (protection != null && isSheet && isProtected)
				protection.ExcelSetSheetViewProtection(sheet, password, true, isObjectProtected, isScenarioProtected, true, true, true, true, true, true, true, true, false, true, true, true, false);
			else if (protection != null && !isSheet && (isProtected || isWindowProtected))
				protection.ExcelSetWorkbookProtection(password, null, isProtected, isWindowProtected, false);
			// The area bytes follow the layout ReadDV reads from names, with rows at offsets 3 and
			// 5 and columns at 7 and 9, so at least 11 bytes are needed. The host receives the
			// columns before the rows.
			byte[] area = filterDatabaseTable[sheet] as byte[];
			JalneFenXml filterHost = biffRead as JalneFenXml;
			if (isSheet && autoFilterCriteria != null && area != null && area.Length >= 11 && filterHost != null)
			{
				filterHost.ExcelSetAutoFilter(sheet, BitConverter.ToUInt16(area, 7), BitConverter.ToUInt16(area, 9),
					BitConverter.ToUInt16(area, 3), BitConverter.ToUInt16(area, 5), autoFilterCriteria);
			}
			autoFilterCriteria = null;
			isProtected = isWindowProtected = isObjectProtected = isScenarioProtected = false;
			passwordKey = 0;
		}

		/// <summary>
		/// Sends a sheet's lock to the host at once and also keeps it for the protection handed
		/// over at the sheet's EOF.
		/// </summary>
		internal bool ReadPROTECT()
		{
			short protect = reader.ReadInt16();
			bool f_lock = protect == 0x0001;
			isProtected = f_lock;
			biffRead.ExcelSetProtect(sheet, f_lock);
			return true;
		}

		internal bool ReadREFMODE()
		{
			int refMode = reader.ReadInt16();
			biffRead.ExcelSetRefMode(sheet, refMode);
			return true;
		}

		/// <summary>
		/// An empty record, or a header with no characters, sends nothing to the host.
		/// </summary>
		internal bool ReadHEADER(Biff biff)
		{
			if (biff.dataLen > 0)
			{
				string header = null;
				ReadBiffStr(ref header, 2, 0);
				if (header != null && header.Length > 0)
				{
					this.biffRead.ExcelSetHeader(sheet, header);
				}
			}
			return true;
		}

		internal bool ReadFOOTER(Biff biff)
		{
			if (biff.dataLen > 0)
			{
				string footer = null;
				ReadBiffStr(ref footer, 2, 0);
				if (footer != null && footer.Length > 0)
				{
					this.biffRead.ExcelSetFooter(sheet, footer);
				}
			}
			return true;
		}

		internal bool ReadPRINTGRIDLINES()
		{
			bool printGridlines = reader.ReadInt16() == 0x0001;
			biffRead.ExcelSetPrintGridlines(sheet, printGridlines);
			return true;
		}

		internal bool ReadPRINTHEADERS()
		{
			bool printHeaders = reader.ReadInt16() == 1;
			biffRead.ExcelSetPrintHeaders(sheet, printHeaders);
			return true;
		}

		internal bool ReadHCENTER()
		{
			bool hcenter = reader.ReadInt16() == 0x0001;
			biffRead.ExcelSetHCenter(sheet, hcenter);
			return true;
		}

		internal bool ReadVCENTER()
		{
			bool vcenter = reader.ReadInt16() == 0x0001;
			biffRead.ExcelSetVCenter(sheet, vcenter);
			return true;
		}

		/// <summary>
		/// Reads the page setup. The low eight bits of the option word become the flags passed on,
		/// and the fit counts are zeroed unless the sheet's WSBOOL asked for fit to page.
		/// </summary>
		internal bool ReadSETUP()
		{
			short paperSize = reader.ReadInt16();
			short scale = reader.ReadInt16();
			short pageStart = reader.ReadInt16();
			short fitwidth = reader.ReadInt16();
			short fitheight = reader.ReadInt16();
			short options = reader.ReadInt16();
			bool f_Orientation = (options & 0x0001) == 0x0001;
			bool f_NoColors = (options & 0x0002) == 0x0002;
			bool f_Draft = (options & 0x0004) == 0x0004;
			bool f_NoOrientation = (options & 0x0008) == 0x0008;
			bool f_PageStart = (options & 0x0010) == 0x0010;
			bool f_Fit = (options & 0x0020) == 0x0020;
			bool f_LeftToRight = (options & 0x0040) == 0x0040;
			bool f_PrintOverlay = (options & 0x0080) == 0x0080;
			short hres = reader.ReadInt16();
			short VRes = reader.ReadInt16();
			double margin = reader.ReadDouble();
			double vMargin = reader.ReadDouble();
			short copies = reader.ReadInt16();
			if (!isPrintFitToPage)
			{
				fitheight = 0;
				fitwidth = 0;
			}
			biffRead.ExcelSetPageSetup(sheet, paperSize, scale, pageStart, fitwidth, fitheight, f_Orientation, f_NoColors, f_Draft,
										f_NoOrientation, f_PageStart, f_Fit, f_LeftToRight, f_PrintOverlay, hres, VRes, margin, vMargin, copies);
			return true;
		}

		/// <summary>
		/// Reads a shared formula's range and expression and stores it in the host, where later
		/// FORMULA records look it up by their anchor cell.
		/// </summary>
		internal bool ReadSHRFMLA(Biff biff)
		{
			int firstRow = reader.ReadUInt16();
			int lastRow = reader.ReadUInt16();
			short firstCol = reader.ReadByte();
			short lastCol = reader.ReadByte();
			byte[] parsedExpression = null;
			byte[] arrayExpression = null;

			reader.ReadBytes(2);

			int t1ParseLen = reader.ReadInt16();
			// Ten bytes come before the expression: six for the range, two skipped, and two for
			// the length. Whatever follows the expression is the array part.
			int curPos = t1ParseLen + 10;

			parsedExpression = reader.ReadBytes(t1ParseLen);

			if (biff.dataLen - curPos > 0)
			{
				arrayExpression = reader.ReadBytes(biff.dataLen - curPos);
			}

			biffRead.ExcelSetSharedFormula(sheet, firstRow, lastRow, firstCol, lastCol, parsedExpression, arrayExpression);
			// A FORMULA cell that pointed at this shared formula before it was known now gets it,
			// with row and column set to -2, the same values ReadCellType passes for shared
			// formulas.
			if (isFormulaPending)
			{
				BinaryReader br1 = Utilities.ByteArrayToReader(parsedExpression);
				BinaryReader br2 = null;
				if (arrayExpression != null)
				{
					br2 = Utilities.ByteArrayToReader(arrayExpression);
				}
				biffRead.ExcelSetCellFormula(formulaPendingSheet, formulaPendingRow, formulaPendingCol, br1, br2, -2, -2);
				br1.Close();
				isFormulaPending = false;
			}
			return true;
		}

		/// <summary>
		/// Starts a new string table: the list is cleared and this body kept, and
		/// continueRecordType sends the following CONTINUE bodies into the same list.
		/// </summary>
		internal bool ReadSST(Biff biff)
		{
			byte[] buffer = reader.ReadBytes(biff.dataLen);
			this.continueRecordType=ContinueRecordType.SST;
			if(buffer.Length != biff.dataLen)
			{
				throw new Exception("Invalid Excel file format.  Error in SST processing.");
			}
			SSTBuffers.Clear();
			SSTBuffers.Add(buffer);
			return true;
		}

		internal bool ReadSTRING(Biff biff, short sheet, int row, int col)
		{
			string retStr = string.Empty;
			this.ReadBiffStr(ref retStr, 2, 0);
			biffRead.ExcelSetCellValue(sheet, row, col, retStr);
			return true;
		}

		/// <summary>
		/// Skips the fields around the text length. Only when the text is non-empty and a note is
		/// waiting does the next CONTINUE carry note text.
		/// </summary>
		internal bool ReadTXO()
		{
			reader.ReadBytes(10);
			short txList = reader.ReadInt16();
			reader.ReadBytes(6);
			if(txList > 0 && commentObjCount > 0)
			{
				continueRecordType = ContinueRecordType.TXO1;
			}
			return true;
		}

		/// <summary>
		/// Adds one entry to supBookList when the second word is 1025 or 14849, and a null entry
		/// when it is too large for the record. An encoded file name that starts with character
		/// 0x01 also adds an entry; other names add none. Each call passes the whole list to the
		/// host.
		/// </summary>
		internal bool ReadSUPBOOK(Biff biff)
		{
			short sheetCount = reader.ReadInt16();
			short special = reader.ReadInt16();

			short dataLen;
			string name=null;
			SupBook supBook = null;

			if(supBookList == null)
			{
				supBookList = new ArrayList();
			}
			// thisworkbook flag 
			if(special == 1025)
			{
				SupBook sb=new SupBook(true);
				sb.sheetCount=sheetCount;
				supBookList.Add(sb);
			}
			// add-in / macro flag
			else if(special == 14849)
			{
				SupBook sb=new SupBook(false);
				sb.sheetCount=sheetCount;
				supBookList.Add(sb);
			}
			// ignore remainder of record
			else if(special > biff.dataLen-2)
			{
				supBookList.Add(null);
				supBook=null;
			}
			else
			{
				short chars=special;
				byte highByte = reader.ReadByte();
				ArrayList directoryList = new ArrayList();
				byte[] directoryEntryCodes=null;
				char[] directoryEntryChars;

				supBook=new SupBook();

				bool isSingleByteChar=false;
				// When bit 0x01 of the flag byte is set, isSingleByteChar is true and the name is
				// read as UTF-16, two bytes per character; otherwise each character is one byte.
				if((highByte & 0x1)==0x1)
				{
					isSingleByteChar=true;
				}
				directoryEntryCodes=reader.ReadBytes(chars*(isSingleByteChar?2:1));
				if(isSingleByteChar)
				{
					directoryEntryChars=System.Text.Encoding.Unicode.GetChars(directoryEntryCodes);
				}
				else
				{
					directoryEntryChars=System.Text.Encoding.ASCII.GetChars(directoryEntryCodes);
				}

				char controlChar=directoryEntryChars[0];

				// external references
				if(controlChar==0x01)
				{
					// Rebuilds a path from the encoded name. A 0x01 followed by a drive letter
					// gives that letter plus ":\", and followed by '@' gives "\\"; 0x02 and 0x03
					// each give a backslash, and 0x04 gives "..\"; other characters are copied.
					// For example, characters 0x01 0x01 'C' 'a' give C:\a.
					for(int x=1; x<directoryEntryChars.Length; x++)
					{
						char curCode=directoryEntryChars[x];
						try
						{
							// Convert.ToInt16 throws for a character above 32767, and the catch
							// copies such a character unchanged.
							short val=Convert.ToInt16(curCode);
							switch (val)
							{
								case 0x01:	// this device's drive
									curCode=directoryEntryChars[++x];
									if(curCode=='@')
									{
										directoryList.Add(@"\\");
									}
									else
									{
										directoryList.Add(curCode+@":\");
									}
									break;
								case 0x02:	// root of the same drive
									directoryList.Add(@"\");
									break;
								case 0x03:	// directory separator
									directoryList.Add(@"\");
									break;
								case 0x04:	// up a level
									directoryList.Add(@"..\");
									break;
								default:
									directoryList.Add(curCode);
									break;
							}
						}
						catch
						{
							directoryList.Add(curCode);
						}
					}

					StringBuilder sb=new StringBuilder();
					int directoryListLength=directoryList.Count;
					for(int i=0; i<directoryListLength; i++)
					{
						sb.Append(directoryList[i]);
					}

					supBook.fileName=sb.ToString();

					// read supported sheet names
					for(int i=0; i<sheetCount; i++)
					{
						dataLen=reader.ReadInt16();
						ReadBiffStr(ref name, dataLen);
						supBook.sheetNames.Add(name);
					}

					supBookList.Add(supBook);
				}
			}

			biffRead.ExcelSetSupbook2(sheetCount, supBookList);
			return true;
		}

		internal bool ReadWINDOW1()
		{
			Rectangle rect = new Rectangle();
			rect.X = reader.ReadInt16();
			rect.Y = reader.ReadInt16();
			rect.Width = reader.ReadInt16();
			rect.Height = reader.ReadInt16();
			ushort flags = reader.ReadUInt16();
			ushort selectedTab = reader.ReadUInt16();
			ushort tabFirstVisible = reader.ReadUInt16();
			ushort tabSelectedCnt = reader.ReadUInt16();
			ushort tabRatio = reader.ReadUInt16();
			bool visibile = (flags & 0x0001) == 0x0001;
			bool f_minimized = (flags & 0x0002) == 0x0002;
			bool f_hscroll = (flags & 0x0008) == 0x0008;
			bool f_vscroll = (flags & 0x0010) == 0x0010;
			bool f_tabs = (flags & 0x0020) == 0x0020;
			biffRead.ExcelSetWindow(rect, visibile, f_minimized);
			biffRead.ExcelSetTabs(f_tabs, selectedTab, tabFirstVisible, tabSelectedCnt, tabRatio);
			biffRead.ExcelSetScroll(f_hscroll, f_vscroll);
			return true;
		}

		internal bool ReadXF()
		{
			// XF records are numbered in stream order. The palette read ahead in ProcessStream is
			// already set here, even when PALETTE comes after the XF records.
			ExtendedFormat xf = new ExtendedFormat(this, xfCount++, formatTable, palette);
			biffRead.ExcelSetXF(xf);
			return true;
		}

		internal bool ReadARRAY()
		{
			int firstRow = reader.ReadUInt16();
			int lastRow = reader.ReadUInt16();
			short firstCol = reader.ReadByte();
			short lastCol = reader.ReadByte();
			short op = reader.ReadInt16();
			int res = reader.ReadInt32();
			short expLen = reader.ReadInt16();
			byte[] expBin = reader.ReadBytes(expLen);
			// An ARRAY record gives only the expression; null is passed for the array part.
			biffRead.ExcelSetArrayFormula(sheet, firstRow, lastRow, firstCol, lastCol, expBin, null);
			return true;
		}

		internal bool ReadCOLINFO()
		{
			short firstCol = reader.ReadInt16();
			short lastCol = reader.ReadInt16();
			ushort width = reader.ReadUInt16();
			short xfidx = reader.ReadInt16();
			ushort options = reader.ReadUInt16();

			bool isCollapsed = (options & 0x0001) == 0x0001;
			// The outline level is bits 8-10 of the options and the hidden flag is bit 12; bit 0
			// is the collapsed flag.
			byte outlineLevel = (byte)((options >> 8) & 0x0007);
			bool isHidden = ((options >> 8) & 0x0010) == 0x0010;

			// The width is in 1/256 of a character, so pixels = width * charWidth / 256, rounded
			// half up. For example, 2600 * 7 = 18200 gives 71 with remainder 24, so 71; a
			// remainder of 128 or more would add 1.
			int w3 = width * charWidth;


			int evenoff = 0;
			if ((w3 % 256) >= 128)
				evenoff = 1;

			biffRead.ExcelSetColInfo(sheet, firstCol, lastCol, xfidx, (width * charWidth) / 256 + evenoff, isCollapsed, outlineLevel, isHidden, true);
			return true;
		}

		internal bool ReadHORIZONTALPAGEBREAKS()
		{
			// Each page break is a row number followed by four bytes that are skipped.
			ushort n = reader.ReadUInt16();
			int[] pageBreaks = new int[n];
			for (ushort i = 0; i < n; ++i)
			{
				pageBreaks[i] = reader.ReadUInt16();
				reader.ReadInt32();
			}
			biffRead.ExcelSetRowPageBreaks(sheet, pageBreaks);
			return true;
		}

		internal bool ReadMERGECELLS()
		{
			ushort items = reader.ReadUInt16();
			for (ushort i = 0; i < items; ++i)
			{
				ushort firstRow = reader.ReadUInt16();
				ushort lastRow = reader.ReadUInt16();
				ushort firstCol = reader.ReadUInt16();
				ushort lastCol = reader.ReadUInt16();
				biffRead.ExcelSetMergeCells(sheet, firstRow, lastRow, firstCol, lastCol);
			}
			return true;
		}

		internal bool ReadROW()
		{
			ushort row = reader.ReadUInt16();
			ushort firstCellX = reader.ReadUInt16();
			ushort lastCellXPlusOne = reader.ReadUInt16();
			ushort height = reader.ReadUInt16();
			reader.ReadUInt16(); // reserved
			reader.BaseStream.Seek(2, SeekOrigin.Current); // seek past reserved bytes
			ushort options = reader.ReadUInt16();
			// ROW options hold the outline level in the low three bits, then the collapsed,
			// hidden, custom-height and format flags.
			byte outlineLevel = (byte)(options & 0x0007);
			bool isCollapsed = (options & 0x0010) == 0x0010;
			bool isHidden = (options & 0x0020) == 0x0020;
			bool f_hasUserHeight = (options & 0x0040) == 0x0040;
			bool f_hasFormat = (options & 0x0080) == 0x0080;
			ushort styleAndColAndBreak = reader.ReadUInt16();
			// Only the low 12 bits of the last word are passed on.
			styleAndColAndBreak &= 0x0FFF;

			biffRead.ExcelSetRowInfo(sheet, row, firstCellX, lastCellXPlusOne, (short)styleAndColAndBreak, height, outlineLevel, isCollapsed, isHidden,
									f_hasUserHeight, f_hasFormat);
			return true;
		}

		internal bool ReadSELECTION()
		{
			byte pane = reader.ReadByte();
			ushort row = reader.ReadUInt16();
			ushort col = reader.ReadUInt16();
			ushort cellRefRow = reader.ReadUInt16();
			ushort refs = reader.ReadUInt16();
			ArrayList firstRows = new ArrayList();
			ArrayList firstCols = new ArrayList();
			ArrayList lastRows = new ArrayList();
			ArrayList lastCols = new ArrayList();
			for (ushort i = 0; i < refs; ++i)
			{
				int rwFirst = reader.ReadInt16();
				int rwLast = reader.ReadInt16();
				int colFirst = reader.ReadByte();
				int colLast = reader.ReadByte();
				// The entry at the active cell's index is left out when it is a single cell, so
				// the active cell is not reported as a selected range; refs still passes the full
				// count.
				if (i != cellRefRow || rwFirst != rwLast || colFirst != colLast)	// dont include the active cell as a range
				{
					firstRows.Add(rwFirst);
					firstCols.Add(colFirst);
					lastRows.Add(rwLast);
					lastCols.Add(colLast);
				}
			}
			biffRead.ExcelSetSelection(sheet, pane, row, col, refs, firstRows, lastRows, firstCols, lastCols);
			return true;
		}

		internal bool ReadVERTICALPAGEBREAKS()
		{
			ushort n = reader.ReadUInt16();
			int[] pageBreaks = new int[n];
			for (ushort i = 0; i < n; ++i)
			{
				pageBreaks[i] = reader.ReadUInt16();
				reader.ReadInt32();
			}
			biffRead.ExcelSetColumnPageBreaks(sheet, pageBreaks);
			return true;
		}

		internal bool ReadWINDOW2()
		{
			int options = reader.ReadInt16();
			int firstVisibleRow = reader.ReadUInt16();
			int firstVisibleCol = reader.ReadUInt16();
			long gridlineColor = reader.ReadInt32();
			reader.ReadInt16(); // reserved
			reader.ReadInt16(); // reserved
			bool f_DisplayFormulas = (options & 0x0001) == 0x0001;
			bool f_DisplayGridlines = (options & 0x0002) == 0x0002;
			bool f_DisplayRowColumnHeadings = (options & 0x0004) == 0x0004;
			bool f_isFrozen = (options & 0x0008) == 0x0008;
			bool f_DisplayZeroValues = (options & 0x0010) == 0x0010;
			bool f_DefaultHeader = (options & 0x0020) == 0x0020;
			Color rowColHeaderGridlineColor = Color.Empty;
			// Colour index 64 leaves the colour empty; any other index is looked up in the
			// palette.
			if (gridlineColor != 64)
			{
				rowColHeaderGridlineColor = Utilities.ColorFromIndex((int)gridlineColor, 0xff, palette);
			}

			biffRead.ExcelSetTopLeft(sheet, firstVisibleRow, firstVisibleCol);
			biffRead.ExcelSetRowColGridColor(sheet, rowColHeaderGridlineColor);
			biffRead.ExcelSetDisplayElements(sheet, f_DisplayFormulas, f_DisplayZeroValues, f_DisplayGridlines, f_DisplayRowColumnHeadings,
								f_DefaultHeader);
			isPanesFrozen = f_isFrozen;
			return true;
		}

		internal bool ReadWSBOOL()
		{
			short sbool = reader.ReadInt16();
			// Bit 0x0100 is the fit-to-page flag used by ReadSETUP; bits 0x0040 and 0x0080 go to
			// hosts that support outline groups.
			isPrintFitToPage = (sbool & 0x0100) == 0x0100;

			// A host with outline groups learns where their summary rows and columns sit; the
			// automatic page breaks and the applied styles are not read.
			JalneFenRangeGroupSupport groups = biffRead as JalneFenRangeGroupSupport;
			if (groups != null)
				groups.ExcelSetRangeGroupButton(sheet, (sbool & 0x0040) == 0x0040, (sbool & 0x0080) == 0x0080);

			return true;
		}

		/// <summary>
		/// Decodes the string table from the SST body and its CONTINUE bodies in SSTBuffers. After
		/// two counts, each string is a character count, a flag byte, optional run and extension
		/// counts, the characters, and then run and extension bytes that are skipped. Any of these
		/// parts may break off at the end of a buffer and carry on in the next one.
		/// </summary>
		internal void ProcessSST()
		{
			int cstTotal = 0;
			int len;
			int bufCount;
			int curBufIdx=0;
			BinaryReader br=null;
			string text=null;

			bufCount=SSTBuffers.Count;
			if(bufCount==0)
			{
				throw new Exception("Invalid Excel file format.  Error in SST processing.");
			}
			else
			{
				len= ((byte[])SSTBuffers[0]).Length;
				if(len > 0)
				{
					br= Utilities.ByteArrayToReader((byte[])SSTBuffers[0]);
				}
			}

			if(br==null)
			{
				throw new Exception("Invalid Excel file format.  Error in SST processing.");
			}

			// The first count is skipped; cstTotal sizes sst, which LABELSST indexes into.
			br.ReadInt32();
			cstTotal = br.ReadInt32();
			sst = new string[cstTotal];
			sst.Initialize();

			for (int i = 0; i < cstTotal; i++)
			{
				short cch = 0;
				bool cch_read=false;
				byte grbit = 0;
				bool grbit_read=false;

				//fRichSt   = ((grbit & 0x08) == 0x08)
				//fExtSt    = ((grbit & 0x04) == 0x04)
				//fUncompressed = ((grbit & 0x01) == 0x01)

				bool fExtSt;
				bool fRich;
				bool fUnCompress;

				short cRun = 0;
				bool cRun_read=false;
				int cbExtRst = 0;
				bool cbExtRst_read=false;

				byte[] strBytes = null;
				bool isContinueUnicode;
				byte[] continueBytes = null;
				byte[] extBytes = null;
				int curStrLen = 0;

				//read the byte data form header stuff
				try
				{
					cch = br.ReadInt16();
					cch_read=true;
					grbit = br.ReadByte();
					grbit_read=true;
				}
				catch (Exception exc)
				{
					// BinaryReader throws at the end of a buffer. The code then moves to the next
					// buffer and reads whichever of the two header fields it had not yet got.
					br.Close();
					if (SSTBuffers[++curBufIdx] != null)
					{
						br = Utilities.ByteArrayToReader((byte[])SSTBuffers[curBufIdx]);

						if(br==null)
						{
							throw new ExcelException("Invalid Excel file format.  Error in SST processing.", exc);
						}

						if(!cch_read)
						{
							cch=br.ReadInt16();
							cch_read=true;
						}
						if(!grbit_read)
						{
							grbit=br.ReadByte();
							grbit_read=true;
						}
					}
					else
					{
						return;
					}
				}
				finally
				{
					// fUnCompress means two bytes per character, fExtSt an extension block, and
					// fRich formatting runs.
					fUnCompress = ((grbit & 0x01) == 0x01);
					fExtSt = ((grbit & 0x04) == 0x04);
					fRich = ((grbit & 0x08) == 0x08);
				}

				//read the optional info
				try
				{
					if (fRich)
					{
						cRun = br.ReadInt16();
						cRun_read=true;
					}
					if (fExtSt)
					{
						cbExtRst = br.ReadInt32();
						cbExtRst_read=true;
					}
				}
				catch (Exception exc)
				{
					br.Close();
					if (SSTBuffers[++curBufIdx] != null)
					{
						br = Utilities.ByteArrayToReader((byte[])SSTBuffers[curBufIdx]);
						if(br==null)
						{
							throw new ExcelException("Invalid Excel file format.  Error in SST processing.", exc);
						}
						if(!cRun_read)
						{
							cRun = br.ReadInt16();
							cRun_read=true;
						}
						if(!cbExtRst_read)
						{
							cbExtRst = br.ReadInt32();
							cbExtRst_read=true;
						}
					}
					else
					{
						return;
					}
				}

				//get the string
				if (cch == 0)
				{
					// An empty string is stored as null.
					sst[i] = null;
					continue;
				}

				if (fUnCompress)
				{
					curStrLen = cch * 2;
				}
				else
				{
					curStrLen = cch;
				}
				try
				{
					strBytes = br.ReadBytes(curStrLen);
				}
				catch
				{
				}
				int bytesRead = strBytes.Length;
				// Compressed characters are widened to UTF-16 with a zero high byte, so one
				// decoder serves both forms.
				if (!fUnCompress)
				{
					int curLen = Math.Min(cch, strBytes.Length);
					byte[] bytes = new byte[curLen * 2];
					for (int x = 0; x < curLen; x++)
					{
						bytes[x * 2] = strBytes[x];
						bytes[x * 2 + 1] = 0;
					}
					strBytes = bytes;
				}

				text = System.Text.Encoding.Unicode.GetString(strBytes);

				// remaining counts the string bytes still missing; extLen counts the bytes still
				// to skip for runs (4 bytes each) and the extension block.
				int remaining = curStrLen - bytesRead;
				int extLen = cRun * 4 + cbExtRst;
				while (remaining > 0 || extLen > 0)
				{
					if (remaining == 0)
					{
						// skip the formatting runs and the extended string data
						try
						{
							extBytes = br.ReadBytes(extLen);
						}
						catch
						{
						}
						extLen -= extBytes.Length;
						if (extLen == 0)
						{
							break;
						}
						if (SSTBuffers[++curBufIdx] == null)
						{
							return;
						}
						br.Close();
						br = Utilities.ByteArrayToReader((byte[])SSTBuffers[curBufIdx]);
						if (br == null)
						{
							throw new Exception("Invalid Excel file format.  Error in SST processing.");
						}
					}
					else
					{
						// the characters go on in the next CONTINUE record
						if (SSTBuffers[++curBufIdx] == null)
						{
							return;
						}
						br.Close();
						br = Utilities.ByteArrayToReader((byte[])SSTBuffers[curBufIdx]);
						if (br == null)
						{
							throw new Exception("Invalid Excel file format.  Error in SST processing.");
						}
						// Each continuation starts with its own flag byte, and the rest of the
						// string may use a different width from its start. For example, a
						// 10-character compressed string with 4 characters in the first buffer has
						// 6 left; if the continuation is UTF-16, 12 bytes are read and bytesRead
						// rises by 6.
						isContinueUnicode = br.ReadByte() == 1;
						if (isContinueUnicode && !fUnCompress)
						{
							remaining *= 2;
						}
						else if (!isContinueUnicode && fUnCompress)
						{
							remaining /= 2;
						}
						continueBytes = br.ReadBytes(remaining);
						if (isContinueUnicode && !fUnCompress)
						{
							bytesRead += continueBytes.Length / 2;
						}
						else if (!isContinueUnicode && fUnCompress)
						{
							bytesRead += continueBytes.Length * 2;
						}
						else
						{
							bytesRead += continueBytes.Length;
						}
						if (continueBytes != null)
						{
							if (!isContinueUnicode)
							{
								int curLen = continueBytes.Length;
								byte[] bytes = new byte[curLen * 2];
								for (int x = 0; x < curLen; x++)
								{
									bytes[x * 2] = continueBytes[x];
									bytes[x * 2 + 1] = 0;
								}
								continueBytes = bytes;
							}
							text += System.Text.Encoding.Unicode.GetString(continueBytes);
							continueBytes = null;
						}
						remaining = curStrLen - bytesRead;
					}
				}

				sst[i] = text;
			}
			br.Close();
		}

		internal ReadStatus ReadCellType(Biff biff)
		{
			return ReadCellType(biff, false);
		}

		/// <summary>
		/// Reads one single-cell record: row, column and XF index, then the value by record type.
		/// For each kind, the format is set before the value; FORMULA also hands the formula to the
		/// host when loadFormulas is set.
		/// </summary>
		internal ReadStatus ReadCellType(Biff biff, bool loadFormulas)
		{
			bool isRKVal;

			ushort curRow, curCol;

			int xf = 0;
			double value = 0;
			System.Type objType = null;
			ReadStatus readStatus = ReadStatus.OK;

			curRow = reader.ReadUInt16();
			curCol = reader.ReadUInt16();
			xf = reader.ReadInt16();

			switch (biff.recType)
			{
				case BiffRec.BLANK:
					// A BLANK cell gets its format and a null value.
					biffRead.ExcelSetCellFormat(sheet, curRow, curCol, xf, null);
					biffRead.ExcelSetCellValue(sheet, curRow, curCol, null);
					break;
				case BiffRec.BOOLERR:
					byte rv = reader.ReadByte();
					bool f_error = reader.ReadBoolean();
					// An error cell gets either the host's own error value or a new exception for
					// its error code; an unknown code gives null.
					if (f_error)
					{
						System.Exception exp = null;
						switch (rv)
						{
							case (byte)errValue.Null:	//#NULL!							
								exp = new ArgumentNullException();
								break;
							case (byte)errValue.DivBy0: //#DIV0!
								exp = new DivideByZeroException();
								break;
							case (byte)errValue.Value:	//#VALUE!
								exp = new ArgumentException();
								break;
							case (byte)errValue.Ref:	//#REF!
								exp = new NullReferenceException();
								break;
							case (byte)errValue.Name:	//#NAME?
								exp = new EntryPointNotFoundException();
								break;
							case (byte)errValue.Num:	//#NUM!
								exp = new ArgumentOutOfRangeException();
								break;
							case (byte)errValue.NA:		//#N/A!
								exp = new NotSupportedException();
								break;
						}
						// A host that has its own error values (JalneFenBiffRead3) gets them instead of the exception.
						JalneFenBiffRead3 errorHost = biffRead as JalneFenBiffRead3;
						biffRead.ExcelSetCellValue(sheet, curRow, curCol, errorHost != null ? errorHost.GetErrorValue(rv) : exp);
					}
					else
					{
						biffRead.ExcelSetCellFormat(sheet, curRow, curCol, xf, typeof(bool));
						biffRead.ExcelSetCellValue(sheet, curRow, curCol, rv == 1 ? true : false);
					}
					break;
				case BiffRec.LABEL:
					string strVal=null;
					ReadBiffStrEx(ref strVal, 2);
					objType = typeof(string);
					biffRead.ExcelSetCellFormat(sheet, curRow, curCol, xf, objType);
					biffRead.ExcelSetCellValue(sheet, curRow, curCol, strVal);
					break;
				case BiffRec.LABELSST:
					int isst = reader.ReadInt32();
					objType = typeof(string);
					biffRead.ExcelSetCellFormat(sheet, curRow, curCol, xf, objType);
					biffRead.ExcelSetCellValue(sheet, curRow, curCol, sst[isst]);
					break;
				case BiffRec.NUMBER:
					value = reader.ReadDouble();
					objType = typeof(double);
					biffRead.ExcelSetCellFormat(sheet, curRow, curCol, xf, objType);
					biffRead.ExcelSetCellValue(sheet, curRow, curCol, value);
					break;
				case BiffRec.RK:
					value = NumFromRk(reader.ReadInt32(), out isRKVal);
					objType = typeof(double);
					biffRead.ExcelSetCellFormat(sheet, curRow, curCol, xf, objType);
					biffRead.ExcelSetCellValue(sheet, curRow, curCol, value);
					break;
				case (BiffRec.FORMULA)://0x0006:
				case (BiffRec.FORMULA2):
					bool boolValue = false;
					// Eight result bytes, then option flags, four skipped bytes and the expression
					// length. With the row, column and XF these add up to 22 bytes, so anything
					// after the expression is its array part.
					byte[] result = reader.ReadBytes(8);//data for result
					short flags = reader.ReadInt16();
					int prevChange = reader.ReadInt32();
					int formulaLength = reader.ReadInt16();
					byte[] formula = reader.ReadBytes(formulaLength);
					byte[] arrayExpression = null;
					int curPos = 22 + formulaLength;
					if (biff.dataLen - curPos > 0)
					{
						arrayExpression = reader.ReadBytes(biff.dataLen - curPos);
					}
					biffRead.ExcelSetCellFormat(sheet, curRow, curCol, xf, null);
					// When bytes 6 and 7 are both 0xFF the result is not a number, and byte 0
					// gives its type: boolean (value in byte 2), error (code in byte 2) or string
					// (in the next STRING record). Any other type sets no value.
					if (result[6] == 0xFF && result[7] == 0xFF)
					{
						if (result[0] == 0x01)
						{
							if (result[2] == 0x01)
							{
								boolValue = true;
							}

							biffRead.ExcelSetCellValue(sheet, curRow, curCol, boolValue);
						}
						else if (result[0] == 0x02)
						{
							System.Exception tmpException = new NotSupportedException();
							switch (result[2])
							{
								case (byte)errValue.Null:	//#NULL!
									tmpException = new ArgumentNullException();
									break;
								case (byte)errValue.DivBy0: //#DIV0!
									tmpException = new DivideByZeroException();
									break;
								case (byte)errValue.Value:	//#VALUE!
									tmpException = new ArgumentException();
									break;
								case (byte)errValue.Ref:	//#REF!
									tmpException = new NullReferenceException();
									break;
								case (byte)errValue.Name:	//#NAME?
									tmpException = new EntryPointNotFoundException();
									break;
								case (byte)errValue.Num:	//#NUM!
									tmpException = new ArgumentOutOfRangeException();
									break;
								case (byte)errValue.NA:		//#N/A!
									tmpException = new NotSupportedException();
									break;
							}
							JalneFenBiffRead3 errorHost = biffRead as JalneFenBiffRead3;
							biffRead.ExcelSetCellValue(sheet, curRow, curCol, errorHost != null ? errorHost.GetErrorValue(result[2]) : tmpException);
						}
						else if (result[0] == 0x00)
						{
							// The cell's position is kept until the STRING record with its value
							// arrives.
							isStringPending = true;
							stringPendingSheet=sheet;
							stringPendingRow=curRow;
							stringPendingCol=curCol;
						}
					}
					else
					{
						// Otherwise the eight bytes are the result as a double.
						BinaryReader tmpReader = Utilities.ByteArrayToReader(result);
						value = tmpReader.ReadDouble();

						tmpReader.Close();
						objType = typeof(double);
						biffRead.ExcelSetCellValue(sheet, curRow, curCol, value);
					}
					// Formulas are handed on only when the caller asked for them and the
					// expression is not empty.
					if (loadFormulas && formula.Length > 0)
					{
						BinaryReader formulaReader = null;

						int row = -1;
						int col = -1;

						// An expression starting with 0x01 points to a shared formula by its
						// anchor row and column. The host's stored expression replaces it, and row
						// and col become -2 for the host.
						if (formula[0] == 0x01)
						{
							MemoryStream sharedMs = new MemoryStream(formula);
							BinaryReader sharedReader = new BinaryReader(sharedMs);
							ArrayList parsedExpressionAndArrayExpression = null;

							sharedMs.Seek(1, SeekOrigin.Begin);
							
							row = sharedReader.ReadUInt16();
							col = sharedReader.ReadUInt16();

							parsedExpressionAndArrayExpression = biffRead.ExcelGetSharedFormula(row, col);

							row = col = -2;

							// When the shared formula is not stored yet, the cell waits for the
							// next SHRFMLA, and this record's read ends with
							// SharedFormulaNotFound.
							if (parsedExpressionAndArrayExpression == null || parsedExpressionAndArrayExpression[0] == null)
							{
								formulaPendingSheet = sheet;
								formulaPendingRow = curRow;
								formulaPendingCol = curCol;
								isFormulaPending = true;
								return ReadStatus.SharedFormulaNotFound;
							}
							formula = (byte[])parsedExpressionAndArrayExpression[0];
							arrayExpression = (byte[])parsedExpressionAndArrayExpression[1];
						}
						formulaReader = Utilities.ByteArrayToReader(formula);
						BinaryReader arrayExpressionReader = null;
						if (arrayExpression != null)
						{
							arrayExpressionReader = Utilities.ByteArrayToReader(arrayExpression);
						}
	
						biffRead.ExcelSetCellFormula(sheet, curRow, curCol, formulaReader, arrayExpressionReader, row, col);
						formulaReader.Close();
					}
					break;
				default:
					break;
			}
			return readStatus;
		}

		/// <summary>
		/// Reads a run of cells in one row: the row and first column, one entry per cell, then the
		/// last column.
		/// </summary>
		internal bool ReadMulCellType(Biff biff)
		{
			bool isRKVal;

			ushort firstRow = reader.ReadUInt16();
			ushort col;
			ushort firstCol = reader.ReadUInt16();
			ushort lastCol;
			double value;
			switch (biff.recType)
			{
				case BiffRec.MULBLANK:
					int iItems = 0;
					int[] xfList = null;
					// Six bytes hold the row and the first and last column; the rest is two bytes
					// per XF, so a 12-byte body holds 3 cells.
					iItems = (biff.dataLen - 6) / 2;
					xfList = new int[iItems];
					for (int i = 0; i < iItems; i++)
					{
						xfList[i] = reader.ReadInt16();
					}
					lastCol = reader.ReadUInt16();
					for (col = firstCol; col <= lastCol; ++col)
					{
						biffRead.ExcelSetCellFormat(sheet, firstRow, col, xfList[col - firstCol], null);
						biffRead.ExcelSetCellValue(sheet, firstRow, col, null);
					}
					break;
				case BiffRec.MULRK:
					System.Type objType = typeof(double);
					uint iRecords = 0;
					rkrec[] rkRecords = null;
					// Each MULRK entry is six bytes, an XF and an RK value, so an 18-byte body
					// holds 2 cells.
					iRecords = (uint)((biff.dataLen - 6) / 6);
					rkRecords = new rkrec[iRecords];
					for (int j = 0; j < (int)iRecords; j++)
					{
						rkRecords[j].ixfe = reader.ReadInt16();
						rkRecords[j].RK = reader.ReadInt32();
					}
					lastCol = reader.ReadUInt16();
					for (col = firstCol; col <= lastCol; ++col)
					{
						// Each cell takes the entry at its offset from the first column.
						value = NumFromRk(rkRecords[col - firstCol].RK, out isRKVal);
						biffRead.ExcelSetCellFormat(sheet, firstRow, col, rkRecords[col - firstCol].ixfe, objType);
						biffRead.ExcelSetCellValue(sheet, firstRow, col, value);
					}
					break;
				default:
					break;
			}

			return true;
		}

		/// <summary>
		/// Decodes an RK value. With bit 0x02 set, the value is the integer in the upper 30 bits,
		/// with the sign kept by the shift. Otherwise those bits become the upper 30 bits of a
		/// double whose low 32 bits are zero. Bit 0x01 then divides by 100. For example, 403
		/// (0x193) gives 100, then 1.0; 0x3FF00000 gives 1.0.
		/// </summary>
		internal double NumFromRk(long rk, out bool isFloat)
		{
			double value = 0;
			isFloat = false;
			if ((rk & 0x02) == 0x02)
			{
				value = rk >> 2;
			}
			else
			{
				byte[] dblArray = new byte[8];
				dblArray[0] = dblArray[1] = dblArray[2] = dblArray[3] = 0;
				dblArray[4] = (byte)(rk & 0xFC);
				dblArray[5] = (byte)(rk >> 8 & 0xFF);
				dblArray[6] = (byte)(rk >> 16 & 0xFF);
				dblArray[7] = (byte)(rk >> 24 & 0xFF);
				BinaryReader tmpReader = Utilities.ByteArrayToReader(dblArray);
				value = tmpReader.ReadDouble();
				isFloat = true;
				tmpReader.Close();
			}
			if ((rk & 0x01) == 0x01)
			{
				value = value / 100.00;
				isFloat = true;
			}
			return value;
		}

		/// <summary>
		/// The character count is one or two bytes wide; any other width throws.
		/// </summary>
		internal bool ReadBiffStrEx(ref string stringOut, short byteSizeOfCharCount)
		{
			short charCount;
			if (byteSizeOfCharCount == 1)
				charCount = reader.ReadByte();
			else if (byteSizeOfCharCount == 2)
				charCount = reader.ReadInt16();
			else
				throw new Exception("Invalid byte size for char count: " + byteSizeOfCharCount.ToString(System.Globalization.CultureInfo.InvariantCulture));

			return ReadBiffStr(ref stringOut, charCount);
		}

		/// <summary>
		/// A width of 0 means the caller gives the count; otherwise the count is read first.
		/// </summary>
		internal bool ReadBiffStr(ref string stringOut, short byteSizeOfCharCount, int charCount)
		{
			if(byteSizeOfCharCount==0)
			{
				return ReadBiffStr(ref stringOut, charCount);
			}
			else
			{
				return ReadBiffStrEx(ref stringOut, byteSizeOfCharCount);
			}
		}

		/// <summary>
		/// Reads a flag byte and charCount characters, two bytes each when bit 0x01 is set.
		/// Single-byte text is decoded as ASCII unless some byte is above 127, in which case every
		/// byte is widened to UTF-16 as in ReadCONTINUE. The result is always true.
		/// </summary>
		internal bool ReadBiffStr(ref string stringOut, int charCount)
		{
			byte grbit = reader.ReadByte();
			bool f_IsUnicodeString = (grbit & 0x01) == 0x01;
			bool smallerThanHighOrder=false;
			byte[] tmpByte=null;

			char[] tmpChar=null;

			bool allFound=true;

			if(f_IsUnicodeString)
			{
				tmpByte=reader.ReadBytes(charCount * 2);
				smallerThanHighOrder=true;
			}
			else
			{
				int tmpByteCount=0;
				tmpByte=reader.ReadBytes(charCount);

				tmpByteCount=tmpByte.Length;

				for(int i=0; i<tmpByteCount; i++)
				{
					if(tmpByte[i] > 127)
					{
						smallerThanHighOrder=true;
						break;
					}
				}
			}

			if(smallerThanHighOrder)
			{
				if(!f_IsUnicodeString)
				{
					byte[] bytes = new byte[charCount * 2];
					for(int i=0; i<charCount; i++)
					{
						bytes[i*2] = tmpByte[i];
						bytes[i*2 + 1] = 0;
					}
					tmpByte=bytes;
				}

				tmpChar=System.Text.Encoding.Unicode.GetChars(tmpByte, 0, charCount*2);
			}
			else
			{
				tmpChar= System.Text.Encoding.ASCII.GetChars(tmpByte, 0, charCount);
			}

			stringOut = new string(tmpChar);	
			return allFound;
		}
		#endregion Methods

		#region Other

		/// <summary>
		/// What ReadCONTINUE does with the next CONTINUE: nothing, add SST bytes, read a note's
		/// text, or skip the note's formatting runs, after which the mode returns to Empty.
		/// </summary>
		enum ContinueRecordType
		{
			Empty=0,
			SST=1,
			TXO1=3,
			TXO2=4
		}
		#endregion
	}


}
