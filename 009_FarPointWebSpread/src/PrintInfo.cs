/*
 * Holds the print settings of a sheet: header and footer text, the page and cell range, visibility
 * of headers and footers, paper choice, smart-print rules, plus layout fields that are reset
 * whenever an instance is built or copied. Values arrive through the constructors, CopyFrom,
 * property setters, or one of three persistence paths: binary ISerializable with a version number,
 * a flat XML element stream through ISerializeSupport, and a compact Hashtable holding only
 * non-default values. Several setters reject out-of-range input or normalise it. The binary and
 * Hashtable loaders write most fields directly and so skip those setter rules.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Reflection;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Implements PrintInfo object that contains print configuration properties
    /// This is not usually created directly in code, but is part of the sheetview.PrintInfo property
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [FpDescription("SheetView.PrintInfo")]
    public class PrintInfo : System.ICloneable, ISerializeSupport, ISerializable
    {
        // these are standard values (member variables)
        private string header;
        private string footer;
        private string jobName;
        /// <summary>
        /// Persisted through XML and the Hashtable only when _ShouldSerializeMargin finds a
        /// property that differs from its DefaultValue attribute; XML loading fills this existing
        /// object through its own Deserialize rather than creating a new one.
        /// </summary>
        private PrintMargin margin;
        private PrintOrientation orientation;
        private PrintPageOrder pageOrder;
        private bool border;
        /// <summary>
        /// Three-way setting: Inherit defers to the visibility flag a caller passes into
        /// GetColumnHeaderPrinted, while Show and Hide force the result either way; the row-header
        /// and column-footer fields below work the same way.
        /// </summary>
        private PrintHeader colHeaders;
        private PrintHeader rowHeaders;
        private bool showTitle;
        private bool showSubtitle;
        private PrintHeader colFooters;
        /// <summary>
        /// This rectangle and the others below are layout scratch values: every constructor and
        /// CopyFrom reset them to an empty rectangle at the origin, and none of the binary, XML or
        /// Hashtable paths stores them.
        /// </summary>
        internal RectangleF colFootRect;
        internal RectangleF footCornerRect;
        private bool color;
        private bool grid;
        private bool shadows;
        private bool useMax;
        /// <summary>
        /// For the four range bounds, -1 is the default that the doc comments describe as letting
        /// the library choose; the Hashtable writer omits any bound that is still -1.
        /// </summary>
        private int colStart;
        private int colEnd;
        private int rowStart;
        private int rowEnd;
        private PrintType type;
        /// <summary>
        /// One-based page number whose default is -1; the zero-based page field is derived from it
        /// by the constructors, CopyFrom and the PageStart setter.
        /// </summary>
        private int pageStart;
        private int pageEnd;
        private bool useSmartPrint;
        /// <summary>
        /// Defaults to 1, and the Hashtable writer omits it while it is 1.
        /// </summary>
        private int firstPageNum; 
        private bool preview;
        /// <summary>
        /// Internal-only, like jobName and abortMessage: the XML writer does not emit it, but
        /// Deserialize still accepts a Printer element and the binary path stores it.
        /// </summary>
        private string printer;
        private bool showDialog;
        private bool bestFitRows;
        private bool bestFitCols;
        private string abortMessage;
        /// <summary>
        /// The default 0.0 is omitted from the Hashtable state; the ZoomFactor setter accepts only
        /// 0 to 4, but the constructors, binary loader and SetObjectData assign this field without
        /// that check.
        /// </summary>
        private float zoomFactor;

        /// <summary>
        /// The full constructor, CopyFrom and the SmartPrintRules setter all replace null with
        /// LandscapeRule, ScaleRule and BestFitColumnRule in that order, which is the exact layout
        /// _ShouldSerializeSmartPrintRules treats as the default.
        /// </summary>
        private SmartPrintRulesCollection rules;

        // these are internal values
        internal RectangleF viewRect;
        internal RectangleF headRect;
        internal RectangleF footRect;
        internal RectangleF colHeadRect;
        internal RectangleF rowHeadRect;
        internal RectangleF cornerRect;
        /// <summary>
        /// Frozen-area values start at zero in every constructor and in CopyFrom, and they are not
        /// part of any persisted form.
        /// </summary>
        internal int frozenX;
        internal int frozenY;
        internal int frozenWidth;
        internal int frozenHeight;

        // these are 2.0 options
        internal int opacity;
        /// <summary>
        /// Read and written by the binary path only from stream version 2 on; older streams get
        /// PrintNotes.None.
        /// </summary>
        internal PrintNotes notes;
        /// <summary>
        /// Because the class implements ISerializable, the formatter calls GetObjectData instead of
        /// walking fields, so this attribute does not decide what is stored; paper size travels
        /// there as separate name, width and height entries.
        /// </summary>
        [NonSerialized]
        internal PaperSize paperSz;
        [NonSerialized]
        internal PaperSource paperSrc;
        internal bool objects;
        /// <summary>
        /// Stored and handed out as the same array reference: CopyFrom, the Images property and
        /// SetObjectData all share the array rather than copying it.
        /// </summary>
        internal Image[] imgList;
        internal Color[] colorList;
        /// <summary>
        /// The four repeat bounds default to -1 through the default constructor; a binary stream
        /// older than version 3 does not set them, so they stay at the type default 0 in that case.
        /// </summary>
        private int repeatColStart;
        private int repeatColEnd;
        private int repeatRowStart;
        private int repeatRowEnd;
        private Centering center;
        /// <summary>
        /// Target page counts for smart printing; both default to 1 and the Hashtable writer omits
        /// them while they are 1.
        /// </summary>
        private int pagesTall;
        private int pagesWide;
        /// <summary>
        /// Cleared to null by every constructor and by CopyFrom, and excluded from every persisted
        /// form.
        /// </summary>
        [NonSerialized]
        internal PageLayoutModel pageLayoutModel;
        /// <summary>
        /// Set to zero only by the full constructor; CopyFrom and the serialization constructor
        /// leave these two counters as they were.
        /// </summary>
        internal int notePages;
        internal int notePageCount;
        /// <summary>
        /// row1, col1, row2, col2, tempcol1 and temprow1 are persisted only by the binary path;
        /// CopyFrom does not carry them across, and the XML and Hashtable paths never mention them.
        /// </summary>
        internal int row1;
        internal int col1;
        internal int row2;
        internal int col2;
        /// <summary>
        /// Zero-based starting page. The constructors and CopyFrom compute pageStart == -1 ? 0 :
        /// pageStart - 1, so pageStart 3 gives 2 and -1 gives 0, while the PageStart setter uses
        /// value &lt; 1 ? 0 : value - 1, so a pageStart of 0 gives 0 through the setter but -1
        /// through a constructor.
        /// </summary>
        internal int page;
        internal int tempcol1;
        internal int temprow1;
        /// <summary>
        /// Reset to false by the full constructor and by CopyFrom; only the binary path restores a
        /// stored value for it.
        /// </summary>
        internal bool useBestFitCols;
        internal float pageHeight;
        internal float pageWidth;
        internal float offsetX;
        internal float offsetY;
        internal int currentPagesTall;
        internal int currentPagesWide;
        /// <summary>
        /// Both heights default to -1 through the default constructor; the Hashtable writer omits
        /// -1, and binary streams older than version 4 leave them at 0.
        /// </summary>
        internal int headerHeight;
        internal int footerHeight;

        /// <summary>
        /// Written under the key saveVersion; the serialization constructor branches on v &gt;= 2,
        /// v &gt;= 3 and v &gt;= 4, so raising this number means adding a matching branch there for
        /// the new keys.
        /// </summary>
        private static int saveVersion = 4; // version written by GetObjectData

        #region Constructors

        /// <summary>
        /// Default constructor for PrintInfo.
        /// </summary>
        public PrintInfo() : this(
            null,
            null,
            null,
            new PrintMargin(),
            PrintOrientation.Auto,
            PrintPageOrder.Auto,
            true,
            PrintHeader.Inherit,
            PrintHeader.Inherit,
            true,
            true,
            true,
            false,
            true,
            PrintHeader.Inherit,
            true,
            true,
            FarPoint.Web.Spread.PrintType.All,
            -1,
            -1,
            -1,
            -1,
            -1,
            -1,
            false,
            null,
            false,
            false,
            false,
            null,
            1,
            false,
            null,
            0.0f,
            255,
            PrintNotes.None,
            null,
            null,
            true,
            null,
            null,
            -1,
            -1,
            -1,
            -1,
            Centering.None,
            1,
            1,
            -1,
            -1
            )
        {
        }

        /// <summary>
        /// The initialiser runs before any constructor body, so an instance made by the copy
        /// constructor from null keeps true here even though most other fields stay at their type
        /// defaults.
        /// </summary>
        bool showColumnFooterEachPage = true;

        /// <summary>
        /// This is a copy constructor.
        /// </summary>
        /// <param name="pi">Instance to be copied.</param>
        public PrintInfo(PrintInfo pi)
        {
            // CopyFrom does nothing for a null argument, so new PrintInfo(null) leaves rules null,
            // pageStart 0 and the other fields at their type defaults instead of the default
            // constructor's values.
            CopyFrom(pi);
        }


        /// <summary>
        /// Constructor that sets all print configuration values.
        /// </summary>
        /// <param name="header">Print header text.</param>
        /// <param name="footer">Print footer text.</param>
        /// <param name="jobName">Print job name.</param>
        /// <param name="margin">Insets on the print border.</param>
        /// <param name="orientation">Use Auto for automatic orientation.</param>
        /// <param name="pageOrder">Auto, right, or down.</param>
        /// <param name="border">Show border on print output.</param>
        /// <param name="colHeaders">Show column headers on print output.</param>
        /// <param name="colFooters">Show column footers on print output.</param>
        /// <param name="showColFooterEachPage">Specify whether column footers are shown on each page</param>
        /// <param name="showTitle">Show title on print output.</param>
        /// <param name="showSubtitle">Show subtitle on print output.</param>
        /// <param name="color">Show color on print output.</param>
        /// <param name="grid">Show grid lines on print output.</param>
        /// <param name="rowHeaders">Show row headers on print output.</param>
        /// <param name="showShadows">Show shadows on print output.</param>
        /// <param name="useMax">Must be true.</param>
        /// <param name="type">Type of output (all, selection, pages, etc.)</param>
        /// <param name="colStart">Column start of output.</param>
        /// <param name="colEnd">Column end of output.</param>
        /// <param name="rowStart">Row start of output.</param>
        /// <param name="rowEnd">Row end of output.</param>
        /// <param name="pageStart">Page start of output.</param>
        /// <param name="pageEnd">Page end of output.</param>
        /// <param name="useSmartPrint">If true, optimize print using smart printing.</param>
        /// <param name="rules">Optimization rules to be used for smart printing.</param>
        /// <param name="bestFitCols">Set column widths to best fit assuming print font.</param>
        /// <param name="bestFitRows">Set row heights to best fit assuming print font.</param>
        /// <param name="preview">If true, this is a print preview.</param>
        /// <param name="printer">Name of printer, empty string this means default.</param>
        /// <param name="firstPageNum">Specify page number of first printed page.</param>
        /// <param name="showDialog">If true, show print dialog or print preview.</param>
        /// <param name="abortMessage">Set this to a problem reason string to abort printing.</param>
        /// <param name="zoomFactor">Zoom factor for output, 0.0 means auto.</param>
        /// <param name="opacity">0 = fully transparent; 255 = fully opaque</param>
        /// <param name="notes">Notes/attachements print out flags</param>
        /// <param name="paperSrc">Specify if paper source bin should be overridden</param>
        /// <param name="paperSz">Specify if paper size should be overridden</param>
        /// <param name="objects">Print shapes/objects</param>
        /// <param name="imgList">The list of images that are being printed.</param>
        /// <param name="colorList">The list of colors that are being printed.</param>
        /// <param name="repeatColStart">The starting column to use for repeated columns.</param>
        /// <param name="repeatColEnd">The ending column to use for repeated columns.</param>
        /// <param name="repeatRowStart">The starting row to use for repeated rows.</param>
        /// <param name="repeatRowEnd">The ending row to use for repeated rows.</param>
        /// <param name="center">Determines how the page is centered on printing.</param>
        /// <param name="pagesTall">Determines the target number of pages tall for printing. Only used if SmartPrinting is on.</param>
        /// <param name="pagesWide">Determines the target number of pages wide for printing. Only used if SmartPrinting is on.</param>
        /// <param name="headerHeight">Height of the header cells (for utilities)</param>
        /// <param name="footerHeight">Height of the footer cells (for utilities)</param>
        public PrintInfo(
            string header,
            string footer,
            string jobName,
            PrintMargin margin,
            PrintOrientation orientation,
            PrintPageOrder pageOrder,
            bool border,
            PrintHeader colHeaders,
            PrintHeader colFooters,
            bool showColFooterEachPage,
            bool showTitle,
            bool showSubtitle,
            bool color,
            bool grid,
            PrintHeader rowHeaders,
            bool showShadows,
            bool useMax,
            PrintType type,
            int colStart,
            int colEnd,
            int rowStart,
            int rowEnd,
            int pageStart,
            int pageEnd,
            bool useSmartPrint,
            SmartPrintRulesCollection rules,
            bool bestFitCols,
            bool bestFitRows,
            bool preview,
            string printer,
            int firstPageNum,
            bool showDialog,
            string abortMessage,
            float zoomFactor,
            int opacity,
            PrintNotes notes,
            PaperSource paperSrc,
            PaperSize paperSz,
            bool objects,
            Image[] imgList,
            Color[] colorList,
            int repeatColStart,
            int repeatColEnd,
            int repeatRowStart,
            int repeatRowEnd,
            Centering center,
            int pagesTall,
            int pagesWide,
            int headerHeight,
            int footerHeight
            )
        {
            // Arguments are stored without validation, so a zoomFactor above 4 or an opacity above
            // 255 passed here is kept even though the property setters would reject it.
            this.header = header;
            this.footer = footer;
            this.jobName = jobName;
            this.margin = margin;
            this.orientation = orientation;
            this.pageOrder = pageOrder;
            this.border = border;
            this.colHeaders = colHeaders;
            this.colFooters = colFooters;
            this.showColumnFooterEachPage = showColFooterEachPage;
            this.showTitle = showTitle;
            this.showSubtitle = showSubtitle;
            this.color = color;
            this.grid = grid;
            this.rowHeaders = rowHeaders;
            this.shadows = showShadows;
            this.useMax = useMax;
            this.colStart = colStart;
            this.colEnd = colEnd;
            this.rowStart = rowStart;
            this.rowEnd = rowEnd;
            this.pageStart = pageStart;
            this.pageEnd = pageEnd;
            this.useSmartPrint = useSmartPrint;
            this.firstPageNum = firstPageNum;
            this.zoomFactor = zoomFactor;
            this.printer = printer;
            this.preview = preview;
            this.showDialog = showDialog;
            this.type = type;
            this.bestFitCols = bestFitCols;
            this.bestFitRows = bestFitRows;
            this.abortMessage = abortMessage;
            // A null rules argument, as the default constructor passes, gets a fresh default set;
            // a supplied collection is kept by reference, not copied.
            if (rules == null)
            {
                this.rules = new SmartPrintRulesCollection();
                this.rules.Add(new LandscapeRule());
                this.rules.Add(new ScaleRule());
                this.rules.Add(new BestFitColumnRule());
            }
            else
            {
                this.rules = rules;
            }
            // Values such as notes, paperSrc, objects and the image and color arrays are also
            // stored as given; the arrays are shared with the caller.
            this.opacity = opacity;
            this.notes = notes;
            this.paperSrc = paperSrc;
            this.paperSz = paperSz;
            this.objects = objects;
            this.imgList = imgList;
            this.colorList = colorList;
            this.repeatColStart = repeatColStart;
            this.repeatColEnd = repeatColEnd;
            this.repeatRowStart = repeatRowStart;
            this.repeatRowEnd = repeatRowEnd;
            this.center = center;
            this.pagesTall = pagesTall;
            this.pagesWide = pagesWide;
            this.headerHeight = headerHeight;
            this.footerHeight = footerHeight;

            // Scratch layout state starts as empty rectangles and zero frozen values; the same
            // reset appears in the serialization constructor and CopyFrom, so a new field of this
            // kind needs adding in all three places.
            this.colFootRect = new RectangleF(0, 0, 0, 0);
            this.footCornerRect = new RectangleF(0, 0, 0, 0);
            this.colHeadRect = new RectangleF(0, 0, 0, 0);
            this.rowHeadRect = new RectangleF(0, 0, 0, 0);
            this.viewRect = new RectangleF(0, 0, 0, 0);
            this.headRect = new RectangleF(0, 0, 0, 0);
            this.footRect = new RectangleF(0, 0, 0, 0);
            this.cornerRect = new RectangleF(0, 0, 0, 0);
            this.frozenX = 0;
            this.frozenY = 0;
            this.frozenWidth = 0;
            this.frozenHeight = 0;
            this.pageLayoutModel = null;
            // For example pageStart 4 gives page 3, and the default -1 gives page 0.
            this.page = pageStart == -1 ? 0 : pageStart - 1;
            this.useBestFitCols = false;
            this.notePages = 0;
            this.notePageCount = 0;
            this.currentPagesTall = 0;
            this.currentPagesWide = 0;
        }

        /// <summary>
        /// This constructor is used internally for object serialization.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context.</param>
		protected PrintInfo(SerializationInfo info, StreamingContext context)
        {

			// I/O values
			int v = 0;
			// Becomes true once the compact short-key format has been read in full, which makes
			// the named-key block below be skipped.
			bool readNew = false;
			// GetInt32 throws SerializationException when the key is absent; catching it leaves v
			// at 0, which stands for a stream written without a version entry.
			try
			{
				v = info.GetInt32("saveVersion");
			}
			catch (SerializationException)
			{
			}

			// A version-0 stream may be in the compact format with short keys, so that format is
			// tried first; the first missing key throws, the outer catch swallows it, and reading
			// falls through to the named-key format with readNew still false.
			if (v == 0)
			{
				try
				{
					abortMessage = info.GetString("ab");
					bestFitCols = info.GetBoolean("aa");
					bestFitRows = info.GetBoolean("z");
					border = info.GetBoolean("g");
					col1 = info.GetInt32("ak");
					col2 = info.GetInt32("am");
					colEnd = info.GetInt32("o");
					// The compact format stores header visibility as a bool, so true becomes Show
					// and false becomes Hide; Inherit cannot come from this format.
					colHeaders = (info.GetBoolean("h") == true ? PrintHeader.Show : PrintHeader.Hide);
					color = info.GetBoolean("i");
					colStart = info.GetInt32("n");
					firstPageNum = info.GetInt32("v");
					footer = info.GetString("b");
					grid = info.GetBoolean("j");
					header = info.GetString("a");
					jobName = info.GetString("c");
					margin = (PrintMargin) info.GetValue("d", typeof(PrintMargin));
					orientation = (PrintOrientation) info.GetValue("e", typeof(PrintOrientation));
					page = info.GetInt32("an");
					pageEnd = info.GetInt32("t");
					pageStart = info.GetInt32("s");
					pageOrder = (PrintPageOrder) info.GetValue("f", typeof(PrintPageOrder));
					preview = info.GetBoolean("w");
					printer = info.GetString("x");
					row1 = info.GetInt32("aj");
					row2 = info.GetInt32("al");
					rowEnd = info.GetInt32("q");
					rowHeaders = (info.GetBoolean("k") == true ? PrintHeader.Show : PrintHeader.Hide);
					rowStart = info.GetInt32("p");
					// The collection is taken as stored; unlike the constructors, nothing here
					// substitutes the default rule set when the stream holds null.
					rules = (SmartPrintRulesCollection) info.GetValue("as", typeof(SmartPrintRulesCollection));
					shadows = info.GetBoolean("l");
					showDialog = info.GetBoolean("y");
					tempcol1 = info.GetInt32("ao");
					temprow1 = info.GetInt32("ap");
					type = (PrintType) info.GetValue("r", typeof(PrintType));
					useBestFitCols = info.GetBoolean("aq");
					useMax = info.GetBoolean("m");
					useSmartPrint = info.GetBoolean("u");
					zoomFactor = info.GetSingle("ar");
					// Notes, shapes, opacity and paper source are optional in the compact format.
					// If any of the four is missing, the catch below sets all four to the defaults
					// (None, true, 255, null), overwriting any already read.
					try
					{
						notes = (PrintNotes) info.GetValue("ay", typeof(PrintNotes));
						objects = info.GetBoolean("a1");
						opacity = info.GetInt32("ax");
						paperSrc = (PaperSource) info.GetValue("a0", typeof(PaperSource));
						// The compact format carries no paper size, so it is always null after
						// this path.
						paperSz = null;
					}
					catch (SerializationException)
					{
						notes = PrintNotes.None;
						objects = true;
						opacity = 255;
						paperSrc = null;
						paperSz = null;
					}
					// Reached only when every required compact key was present.
					readNew = true;
				}
				catch (SerializationException)
				{
				}
			}

			// The named-key format; it is also reached when a version-0 stream lacked a compact
			// key, and then v stays 0, so only the keys read without a version test are expected.
			if (!readNew)
			{
				abortMessage = info.GetString("abortMessage");
				bestFitCols = info.GetBoolean("bestFitCols");
				bestFitRows = info.GetBoolean("bestFitRows");
				border = info.GetBoolean("border");
				col1 = info.GetInt32("col1");
				col2 = info.GetInt32("col2");
				colEnd = info.GetInt32("colEnd");
				// From version 4 header visibility is stored as a PrintHeader; earlier streams
				// stored a bool that is mapped to Show or Hide through the ShowColumnHeader
				// property, which writes the same field.
				if (v >= 4)
				{
					colHeaders = (PrintHeader)info.GetValue("colHeaders", typeof(PrintHeader));
				}
				else
				{
					ShowColumnHeader = (info.GetBoolean("colHeaders") == true ? PrintHeader.Show : PrintHeader.Hide);
				}
				// Read without any version test, so every named-key stream must contain
				// colFooters, showColumnFooterEachPage, showTitle and showSubtitle, or GetValue
				// throws and construction fails.
				colFooters = (PrintHeader)info.GetValue("colFooters", typeof(PrintHeader));
				showColumnFooterEachPage = (bool)info.GetValue("showColumnFooterEachPage", typeof(bool));
				showTitle = (bool)info.GetValue("showTitle", typeof(bool));
				showSubtitle = (bool)info.GetValue("showSubtitle", typeof(bool));
				color = info.GetBoolean("color");
				colStart = info.GetInt32("colStart");
				firstPageNum = info.GetInt32("firstPageNum");
				footer = info.GetString("footer");
				grid = info.GetBoolean("grid");
				header = info.GetString("header");
				jobName = info.GetString("jobName");
				margin = (PrintMargin) info.GetValue("margin", typeof(PrintMargin));
				orientation = (PrintOrientation) info.GetValue("orientation", typeof(PrintOrientation));
				// The stored page is read, but the last line of this constructor recomputes page
				// from pageStart, so this value does not survive.
				page = info.GetInt32("page");
				pageStart = info.GetInt32("pageStart");
				pageEnd = info.GetInt32("pageEnd");
				pageOrder = (PrintPageOrder) info.GetValue("pageOrder", typeof(PrintPageOrder));
				preview = info.GetBoolean("preview");
				printer = info.GetString("printer");
				row1 = info.GetInt32("row1");
				row2 = info.GetInt32("row2");
				rowEnd = info.GetInt32("rowEnd");
				// Same version rule as for column headers: PrintHeader from version 4, a bool
				// mapped to Show or Hide before that.
				if (v >= 4)
				{
					rowHeaders = (PrintHeader)info.GetValue("rowHeaders", typeof(PrintHeader));
				}
				else
				{
					ShowRowHeader = (info.GetBoolean("rowHeaders") == true ? PrintHeader.Show : PrintHeader.Hide);
				}
				rowStart = info.GetInt32("rowStart");
				// Like the compact branch, this takes whatever collection was stored, null
				// included.
				rules = (SmartPrintRulesCollection) info.GetValue("rules", typeof(SmartPrintRulesCollection));
				shadows = info.GetBoolean("shadows");
				showDialog = info.GetBoolean("showDialog");
				tempcol1 = info.GetInt32("tempcol1");
				temprow1 = info.GetInt32("temprow1");
				type = (PrintType) info.GetValue("type", typeof(PrintType));
				useBestFitCols = info.GetBoolean("useBestFitCols");
				useMax = info.GetBoolean("useMax");
				useSmartPrint = info.GetBoolean("useSmartPrint");
				zoomFactor = info.GetSingle("zoomFactor");
				if (v >= 2) // only saved in 2.0+ versions
				{
					notes = (PrintNotes) info.GetValue("notes", typeof(PrintNotes));
					objects = info.GetBoolean("objects");
					opacity = info.GetInt32("opacity");
					paperSrc = (PaperSource) info.GetValue("paperSrc", typeof(PaperSource));
					// GetObjectData writes paperSizeName as null when there is no paper size, so a
					// null name here restores paperSz as null; a missing key throws and is handled
					// below.
					try
					{
						string paperSzName = info.GetString("paperSizeName");
						if (paperSzName != null)
						{
							// Only name, width and height are stored, so the PaperSize is rebuilt
							// from those three; its Kind is not part of the stream.
							paperSz = new PaperSize(paperSzName, info.GetInt32("paperSizeWidth"), info.GetInt32("paperSizeHeight"));
						}
						else
						{
							paperSz = null;
						}
					}
					catch (SerializationException)
					{ // this used to be (incorrectly) non-serializable
						paperSz = null;
					}
				}
				else 
				{ // (v < 2)
					// Defaults match the default constructor: no notes, shapes printed, full
					// opacity and no paper override.
					notes = PrintNotes.None;
					objects = true;
					opacity = 255;
					paperSrc = null;
					paperSz = null;
				}
				// For older streams these fields are not assigned at all, so the arrays stay null,
				// the repeat bounds and page counts stay 0 and centering stays at its zero enum
				// value rather than the default constructor's values.
				if (v >= 3)
				{
					imgList = (Image[]) info.GetValue("imgList", typeof(Image[]));
					colorList = (Color[]) info.GetValue("colorList", typeof(Color[]));
					repeatColStart = info.GetInt32("repeatColStart");
					repeatColEnd = info.GetInt32("repeatColEnd");
					repeatRowStart = info.GetInt32("repeatRowStart");
					repeatRowEnd = info.GetInt32("repeatRowEnd");
					center = (Centering) info.GetValue("center", typeof(Centering));
					pagesTall = info.GetInt32("pagesTall");
					pagesWide = info.GetInt32("pagesWide");
				}
				// Streams before version 4 leave both heights at 0, not the -1 the default
				// constructor uses.
				if (v >= 4)
				{
					headerHeight = info.GetInt32("headerHeight");
					footerHeight = info.GetInt32("footerHeight");
				}
			}

            // Layout scratch values are reset regardless of which format was read, matching the
            // full constructor and CopyFrom.
            this.colFootRect = new RectangleF(0, 0, 0, 0);
            this.footCornerRect = new RectangleF(0, 0, 0, 0);
            this.colHeadRect = new RectangleF(0, 0, 0, 0);
            this.rowHeadRect = new RectangleF(0, 0, 0, 0);
            this.viewRect = new RectangleF(0, 0, 0, 0);
            this.headRect = new RectangleF(0, 0, 0, 0);
            this.footRect = new RectangleF(0, 0, 0, 0);
            this.cornerRect = new RectangleF(0, 0, 0, 0);
            this.frozenX = 0;
            this.frozenY = 0;
            this.frozenWidth = 0;
            this.frozenHeight = 0;
            this.pageLayoutModel = null;

            // Overrides the page value read from the stream, so page always reflects pageStart
            // after loading, e.g. pageStart 2 gives page 1.
            this.page = pageStart == -1 ? 0 : pageStart - 1;
        }

        /// <summary>
        /// This method is used internally for object serialization.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Always writes the newest layout, with saveVersion 4 and every named key, so anything
            // written here is read back by the named-key branch of the serialization constructor
            // with v = 4.
            info.AddValue("saveVersion", saveVersion);
            info.AddValue("abortMessage", this.abortMessage);
            info.AddValue("bestFitCols", this.bestFitCols);
            info.AddValue("bestFitRows", this.bestFitRows);
            info.AddValue("border", this.border);
            info.AddValue("col1", this.col1);
            info.AddValue("col2", this.col2);
            info.AddValue("colEnd", this.colEnd);
            info.AddValue("colHeaders", colHeaders); // in version 4
            info.AddValue("colFooters", colFooters);
            info.AddValue("showColumnFooterEachPage", showColumnFooterEachPage);
            info.AddValue("showTitle", showTitle);
            info.AddValue("showSubtitle", showSubtitle);
            info.AddValue("color", this.color);
            info.AddValue("colStart", this.colStart);
            info.AddValue("firstPageNum", this.firstPageNum);
            info.AddValue("footer", this.footer);
            info.AddValue("grid", this.grid);
            info.AddValue("header", this.header);
            info.AddValue("jobName", this.jobName);
            info.AddValue("margin", this.margin);
            info.AddValue("orientation", this.orientation);
            info.AddValue("page", this.page);
            info.AddValue("pageStart", this.pageStart);
            info.AddValue("pageEnd", this.pageEnd);
            info.AddValue("pageOrder", this.pageOrder);
            info.AddValue("preview", this.preview);
            info.AddValue("printer", this.printer);
            info.AddValue("row1", this.row1);
            info.AddValue("row2", this.row2);
            info.AddValue("rowEnd", this.rowEnd);
            info.AddValue("rowHeaders", rowHeaders);
            info.AddValue("rowStart", this.rowStart);
            info.AddValue("rules", this.rules);
            info.AddValue("shadows", this.shadows);
            info.AddValue("showDialog", this.showDialog);
            info.AddValue("tempcol1", this.tempcol1);
            info.AddValue("temprow1", this.temprow1);
            info.AddValue("type", this.type);
            info.AddValue("useBestFitCols", this.useBestFitCols);
            info.AddValue("useMax", this.useMax);
            info.AddValue("useSmartPrint", this.useSmartPrint);
            info.AddValue("zoomFactor", this.zoomFactor);
            info.AddValue("notes", this.notes); // only serialized in v2+
            info.AddValue("objects", this.objects);
            info.AddValue("opacity", this.opacity);
            info.AddValue("paperSrc", this.paperSrc);
            // The paper size is flattened into three plain values that the serialization
            // constructor reassembles.
            if (this.paperSz != null)
            { // handled this way because paperSz is incorrectly non-serializable,
                // this code is deserialized in constructor above
                info.AddValue("paperSizeName", this.paperSz.PaperName);
                info.AddValue("paperSizeWidth", this.paperSz.Width);
                info.AddValue("paperSizeHeight", this.paperSz.Height);
            }
            else
            {
                // A null name is the marker the serialization constructor checks to restore
                // paperSz as null; width and height are then not written.
                info.AddValue("paperSizeName", null);
            }
            // Arrays are added as whole objects; null arrays are written as null, and the reader
            // casts them back to Image[] and Color[] only for version 3 and later.
            info.AddValue("imgList", this.imgList);
            info.AddValue("colorList", this.colorList);
            info.AddValue("repeatColStart", this.repeatColStart);
            info.AddValue("repeatColEnd", this.repeatColEnd);
            info.AddValue("repeatRowStart", this.repeatRowStart);
            info.AddValue("repeatRowEnd", this.repeatRowEnd);
            info.AddValue("center", this.center);
            info.AddValue("pagesTall", this.pagesTall);
            info.AddValue("pagesWide", this.pagesWide);
            info.AddValue("headerHeight", this.headerHeight);
            info.AddValue("footerHeight", this.footerHeight);
        }

        #endregion Constructors

        #region ICloneable Members

        /// <summary>
        /// This method is used to create an independent copy of all 
        /// instance members.
        /// </summary>
        /// <returns>A new PrintInfo instance.</returns>
        public virtual object Clone()
        {
            // Goes through the copy constructor and so through CopyFrom: the result starts with
            // fresh layout state and shares the image and color arrays with this instance.
            return new PrintInfo(this);
        }

        /// <summary>
        /// This method is used to create an independent copy of all 
        /// instance members from another instance.
        /// </summary>
        /// <param name="o">The original PrintInfo instance.</param>
        public virtual void CopyFrom(object o)
        {

            // Any argument that is not a PrintInfo, null included, is ignored without error and
            // leaves this instance unchanged.
            if (o is PrintInfo)
            {
                PrintInfo src = (PrintInfo)o;

                #region Constructor items
                // Settings are copied by plain assignment, so arrays such as imgList and colorList
                // end up shared between source and copy.
                this.header = src.header;
                this.footer = src.footer;
                this.jobName = src.jobName;
                this.margin = src.margin;
                this.orientation = src.orientation;
                this.pageOrder = src.pageOrder;
                this.border = src.border;
                this.colHeaders = src.colHeaders;
                this.colFooters = src.colFooters;
                this.showColumnFooterEachPage = src.showColumnFooterEachPage;
                this.showTitle = src.showTitle;
                this.showSubtitle = src.showSubtitle;
                this.color = src.color;
                this.grid = src.grid;
                this.rowHeaders = src.rowHeaders;
                this.shadows = src.shadows;
                this.useMax = src.useMax;
                this.colStart = src.colStart;
                this.colEnd = src.colEnd;
                this.rowStart = src.rowStart;
                this.rowEnd = src.rowEnd;
                this.pageStart = src.pageStart;
                this.pageEnd = src.pageEnd;
                this.useSmartPrint = src.useSmartPrint;
                this.firstPageNum = src.firstPageNum;
                this.zoomFactor = src.zoomFactor;
                this.printer = src.printer;
                this.preview = src.preview;
                this.showDialog = src.showDialog;
                this.type = src.type;
                this.bestFitCols = src.bestFitCols;
                this.bestFitRows = src.bestFitRows;
                this.abortMessage = src.abortMessage;
                // A source whose rules are null, such as one built from null by the copy
                // constructor, gives this instance the default three-rule set instead.
                if (src.rules == null)
                {
                    this.rules = new SmartPrintRulesCollection();
                    this.rules.Add(new LandscapeRule());
                    this.rules.Add(new ScaleRule());
                    this.rules.Add(new BestFitColumnRule());
                }
                else
                {
                    this.rules = src.rules;
                }
                this.opacity = src.opacity;
                this.notes = src.notes;
                this.paperSrc = src.paperSrc;
                this.paperSz = src.paperSz;
                this.objects = src.objects;
                this.imgList = src.imgList;
                this.colorList = src.colorList;
                this.repeatColStart = src.repeatColStart;
                this.repeatColEnd = src.repeatColEnd;
                this.repeatRowStart = src.repeatRowStart;
                this.repeatRowEnd = src.repeatRowEnd;
                this.center = src.center;
                this.pagesTall = src.pagesTall;
                this.pagesWide = src.pagesWide;
                this.headerHeight = src.headerHeight;
                this.footerHeight = src.footerHeight;
                #endregion Constructor items

                #region Internal items

                // Layout scratch state is reset rather than copied, and fields such as row1, col1,
                // notePages and useBestFitCols' stored value are not taken from the source.
                this.colFootRect = new RectangleF(0, 0, 0, 0);
                this.footCornerRect = new RectangleF(0, 0, 0, 0);
                this.colHeadRect = new RectangleF(0, 0, 0, 0);
                this.rowHeadRect = new RectangleF(0, 0, 0, 0);
                this.viewRect = new RectangleF(0, 0, 0, 0);
                this.headRect = new RectangleF(0, 0, 0, 0);
                this.footRect = new RectangleF(0, 0, 0, 0);
                this.cornerRect = new RectangleF(0, 0, 0, 0);
                this.frozenX = 0;
                this.frozenY = 0;
                this.frozenWidth = 0;
                this.frozenHeight = 0;
                this.pageLayoutModel = null;
                // page is derived from the source's pageStart rather than copied, so a source
                // whose page was moved elsewhere still yields pageStart - 1, or 0 for -1.
                this.page = src.pageStart == -1 ? 0 : src.pageStart - 1;
                this.useBestFitCols = false;
                #endregion Internal items
            }
        }
        #endregion ICloneable Members

        #region Public Properties

        /// <summary>
        /// Gets or sets the collection of rules to optimize the printing.
        /// </summary>
        [Description("Gets or sets the collection of rules to optimize the printing.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SmartPrintRulesCollection SmartPrintRules
        {
            get
            {
                return rules;
            }

            set
            {
                // Assigning null restores the default LandscapeRule, ScaleRule, BestFitColumnRule
                // set, so the getter never returns null after a set.
                if (value == null)
                {
                    rules = new SmartPrintRulesCollection();
                    rules.Add(new LandscapeRule());
                    rules.Add(new ScaleRule());
                    rules.Add(new BestFitColumnRule());
                }
                else
                {
                    rules = value;
                }
            }
        }

        /// <summary>
        /// Determines whether the smart print rules property should be serialized.
        /// </summary>
        /// <returns>True if the smart print rules property has values that should be serialized; otherwise false.</returns>
        protected bool ShouldSerializeSmartPrintRules()
        {
            // Follows the ShouldSerialize naming pattern that designer serialization looks for;
            // the check itself is shared with the XML writer and the Hashtable writer through the
            // internal method.
            return _ShouldSerializeSmartPrintRules();
        }

        /// <summary>
        /// Reports whether the rule collection differs from the default layout: three rules, in the
        /// order LandscapeRule, ScaleRule, BestFitColumnRule, each with ResetOption.None, and the
        /// ScaleRule with start 1, end 0.6 and interval 0.1.
        /// </summary>
        internal bool _ShouldSerializeSmartPrintRules()
        {
            bool shouldSerialize = false;
            // Any count other than three, including an empty collection or four rules, counts as
            // non-default without looking at the items.
            if (this.rules.Count != 3)
            {
                shouldSerialize = true;
            }
            else
            {

                // The as-cast yields null for a rule of another type at this position, which also
                // counts as a difference; the same holds for the next two positions.
                LandscapeRule l = this.rules[0] as LandscapeRule;
                if (l == null || l.ResetOption != ResetOption.None)
                {
                    shouldSerialize = true;
                }

                ScaleRule r = this.rules[1] as ScaleRule;
                // Float values are compared exactly, so a ScaleRule whose EndFactor is 0.6000001
                // counts as changed and the whole collection gets persisted.
                if (r == null || r.ResetOption != ResetOption.None || r.StartFactor != 1f || r.EndFactor != 0.6f || r.Interval != 0.1f)
                {
                    shouldSerialize = true;
                }

                BestFitColumnRule b = this.rules[2] as BestFitColumnRule;
                if (b == null || b.ResetOption != ResetOption.None)
                {
                    shouldSerialize = true;
                }
            }

            // Once any one of the three checks sets the flag, later checks cannot clear it.
            return shouldSerialize;
        }

   
        /// <summary>
		/// Gets or sets the text printed as a header.
		/// </summary>
		[DefaultValue(null)]
        [FpDescription("PrintInfo.Header") ]
        public string Header
        {
            get
            {
                return this.header;
            }
            set
            {
                this.header = value;
            }
        }

        /// <summary>
		/// Gets or sets the text printed as a footer.
		/// </summary>
		[DefaultValue(null)]
        [FpDescription("PrintInfo.Footer")]
        public string Footer
        {
            get
            {
                return this.footer;
            }
            set
            {
                this.footer = value;
            }
        }

        /// <summary>
        /// Gets or sets the message string for the print abort exception.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("PrintInfo.AbortMessage")]
        internal string AbortMessage
        {
            get
            {
                return this.abortMessage;
            }
            set
            {
                if (value != null && value.Length == 0)
                { // empty string is stored as null
                    this.abortMessage = null;
                }
                else
                {
                    this.abortMessage = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of pages tall that smart printing should adjust to.
        /// </summary>
        [DefaultValue(1)]
        [FpDescription("PrintInfo.PagesTall")]
        public int SmartPrintPagesTall
        {
            // No range check on either page count; the value goes straight into the field.
            get { return this.pagesTall; }
            set
            {
                this.pagesTall = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of pages wide that smart printing should adjust to.
        /// </summary>
        [DefaultValue(1)]
        [FpDescription("PrintInfo.PagesWide")]
        public int SmartPrintPagesWide
        {
            get { return this.pagesWide; }
            set
            {
                this.pagesWide = value;
            }
        }

        /// <summary>
		/// Gets or sets whether this output is horizontally or vertically centered.
		/// </summary>
		[DefaultValue(Centering.None)]
        [FpDescription("PrintInfo.Centering")]
        public Centering Centering
        {
            get
            {
                return this.center;
            }
            set
            {
                this.center = value;
            }
        }

        /// <summary>
        /// Internal array of images that are being printed. This array is 
		/// managed by the framework and should not be messed with.
        /// </summary>
		[Browsable(false)]
        [DefaultValue(null)]
        [FpDescription("PrintInfo.ImageList")]
        public Image[] Images
        {
            get
            {
                // Returns the stored array itself, so changes made to its elements affect this
                // instance and anything sharing the array.
                return this.imgList;
            }
            set
            {
                this.imgList = value;
            }
        }

        /// <summary>
        /// Internal array of colors that are being printed. This array is 
		/// managed by the framework and should not be messed with.
        /// </summary>
		[Browsable(false)]
        [DefaultValue(null)]
        [FpDescription("PrintInfo.ColorList")]
        public Color[] Colors
        {
            get
            {
                return this.colorList;
            }
            set
            {
                this.colorList = value;
            }
        }

        /// <summary>
        /// Gets or sets the start column for repeated columns.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RepeatColStart")]
        public int RepeatColStart
        {
            get
            {
                return this.repeatColStart;
            }
            set
            {
                this.repeatColStart = value;
            }
        }

        /// <summary>
        /// Gets or sets the end column for repeated columns.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RepeatColEnd")]
        public int RepeatColEnd
        {
            get
            {
                return this.repeatColEnd;
            }
            set
            {
                this.repeatColEnd = value;
            }
        }

        /// <summary>
        /// Gets or sets the start row for repeated rows.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RepeatRowStart")]
        public int RepeatRowStart
        {
            get
            {
                return this.repeatRowStart;
            }
            set
            {
                this.repeatRowStart = value;
            }
        }

        /// <summary>
        /// Gets or sets the end row for repeated rows.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RepeatRowEnd")]
        public int RepeatRowEnd
        {
            get
            {
                return this.repeatRowEnd;
            }
            set
            {
                this.repeatRowEnd = value;
            }
        }
            
		/// <summary>
		/// Gets or sets the height of the headers.  This is used by the pagination utility.
		/// </summary>
		[DefaultValue(-1)]
        [FpDescription("PrintInfo.HeaderHeight")]
        public int HeaderHeight
        {
            // The pagination utility reads these heights; -1 is the default written by the default
            // constructor and omitted by the Hashtable writer.
            get { return this.headerHeight; }
            set { this.headerHeight = value; }
        }

        /// <summary>
        /// Gets or sets the height of the footers.  
		/// This is used by the pagination utility.
        /// </summary>
		[DefaultValue(-1)]
        [FpDescription("PrintInfo.FooterHeight")]
        public int FooterHeight
        {
            get { return this.footerHeight; }
            set { this.footerHeight = value; }
        }

        /// <summary>
        /// Gets or sets the job name.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("PrintInfo.JobName")]
        internal string JobName
        {
            get
            {
                return this.jobName;
            }
            set
            {
                this.jobName = value;
            }
        }

        /// <summary>
        /// Gets or sets the page margin (insets) property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [FpDescription("PrintInfo.Margin")]
        public PrintMargin Margin
        {
            get
            {
                // Returns the stored margin object; the XML loader fills it in place, so it should
                // be present before Deserialize runs.
                return this.margin;
            }
            set
            {
                this.margin = value;
            }
        }

        /// <summary>
        /// Determines whether the margin property should be serialized.
        /// </summary>
        /// <returns>True if the margin property has values that should be serialized; otherwise false.</returns>
        protected bool ShouldSerializeMargin()
        {
            // Same pattern as ShouldSerializeSmartPrintRules; the XML and Hashtable writers call
            // the internal check through this method.
            return _ShouldSerializeMargin();
        }

        internal bool _ShouldSerializeMargin()
        {
            // Uses each PrintMargin property's DefaultValueAttribute as its reference. Properties
            // without that attribute, or whose current value is null, are skipped and can never
            // make the margin count as changed.
            foreach (PropertyDescriptor descr in TypeDescriptor.GetProperties(typeof(PrintMargin)))
            { // foreach property in the PrintMargin, test to see if it has a default value,
                // and if it does, test to see if the property is set to the default value
                DefaultValueAttribute defAttr = (DefaultValueAttribute)descr.Attributes[typeof(DefaultValueAttribute)];
                object val = descr.GetValue(this.margin);
                if (defAttr != null && val != null)
                { // a default value was provided, and the value is not null
                    // Equals on the attribute's boxed value is type-sensitive: a default declared
                    // as an int compared with a float property value is unequal, so the margin
                    // would count as changed.
                    if (!defAttr.Value.Equals(val)) // a value differs from its default value
                        return true;
                }
            }
            // An all-default margin, or one whose properties carry no defaults, is left out of the
            // XML and Hashtable forms.
            return false;
        }

        /// <summary>
        /// Gets or sets the orientation of the paper.
        /// </summary>
        [DefaultValue(PrintOrientation.Auto)]
        [FpDescription("PrintInfo.Orientation")]
        public PrintOrientation Orientation
        {
            get
            {
                return this.orientation;
            }
            set
            {
                this.orientation = value;
            }
        }

        /// <summary>
        /// Gets or sets the order of printing the pages.
        /// </summary>
        [DefaultValue(PrintPageOrder.Auto)]
        [FpDescription("PrintInfo.PageOrder")]
        public PrintPageOrder PageOrder
        {
            get
            {
                return this.pageOrder;
            }
            set
            {
                this.pageOrder = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not to show the line border.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowBorder")]
        public bool ShowBorder
        {
            // Defaults to true; the Hashtable writer stores it only when it is false.
            get { return border; }
            set { border = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to show the title text.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowTitle")]
        public bool ShowTitle
        {
            get { return showTitle; }
            set { showTitle = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to show the subtitle text.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowSubtitle")]
        public bool ShowSubtitle
        {
            get { return showSubtitle; }
            set { showSubtitle = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to show the column footer on printouts.
        /// </summary>
        [DefaultValue(PrintHeader.Inherit)]
        [FpDescription("PrintInfo.ShowColumnFooter")]
        public PrintHeader ShowColumnFooter
        {
            get { return this.colFooters; }
            set { this.colFooters = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to show the column footer on each printed page.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowColumnFooterEachPage")]
        public bool ShowColumnFooterEachPage
        {
            get
            {
                return showColumnFooterEachPage;
            }
            set
            {
                showColumnFooterEachPage = value;
            }
        }

        /// <summary>
        /// Resolves the three-way ShowColumnFooter against the caller's own visibility: Inherit
        /// returns visible, Show returns true, and Hide or any other value returns false. For
        /// example, Inherit with visible false gives false, and Show with visible false gives true.
        /// </summary>
        internal bool GetColumnFooterPrinted(bool visible)
        {
            if (this.ShowColumnFooter == PrintHeader.Inherit)
            {
                return visible;
            }
            else if (this.ShowColumnFooter == PrintHeader.Show)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets or sets whether or not to show the column header on printouts.
        /// </summary>
        [DefaultValue(PrintHeader.Inherit)]
        [FpDescription("PrintInfo.ShowColumnHeader")]
        public PrintHeader ShowColumnHeader
        {
            get { return this.colHeaders; }
            set { this.colHeaders = value; }
        }

		/// <summary>
		/// Gets or sets whether or not to show the column header on printouts.
		/// </summary>
		[DefaultValue(true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
        [Obsolete("Use ShowColumnHeader instead")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [FpDescription("PrintInfo.ShowColumnHeaders")]
        public bool ShowColumnHeaders
        {
            get
            {
                // Passing true means Inherit reads as shown, so this obsolete bool view reports
                // true for both Inherit and Show.
                return GetColumnHeaderPrinted(true);
            }
            set
            {
                // Setting either value replaces Inherit with Show or Hide; the obsolete view
                // cannot set Inherit back.
                this.SetColumnHeaderPrinted(value);
            }
        }

        /// <summary>
        /// Same resolution as GetColumnFooterPrinted, applied to ShowColumnHeader: Inherit returns
        /// visible, Show returns true, anything else false.
        /// </summary>
        internal bool GetColumnHeaderPrinted(bool visible)
        {
            if (this.ShowColumnHeader == PrintHeader.Inherit)
            {
                return visible;
            }
            else if (this.ShowColumnHeader == PrintHeader.Show)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps a bool onto the three-way setting; used by the obsolete ShowColumnHeaders property.
        /// </summary>
        internal void SetColumnHeaderPrinted(bool show)
        {
            if (show)
            {
                this.ShowColumnHeader = PrintHeader.Show;
            }
            else
            {
                this.ShowColumnHeader = PrintHeader.Hide;
            }
        }

        /// <summary>
        /// Gets or sets whether or not to show the color in printouts.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.ShowColor")]
        internal bool ShowColor
        {
            // Internal only; the XML writer does not emit it, though Deserialize accepts a
            // ShowColor element.
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to show the grid on printouts.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowGrid")]
        public bool ShowGrid
        {
            get { return grid; }
            set { grid = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to show the row header on printouts.
        /// </summary>
        [DefaultValue(PrintHeader.Inherit)]
        [FpDescription("PrintInfo.ShowRowHeader")]
        public PrintHeader ShowRowHeader
        {
            get { return this.rowHeaders; }
            set { this.rowHeaders = value; }
        }

		/// <summary>
		/// Gets or sets whether or not to show the row header on printouts.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(true)]
        [FpDescription("PrintInfo.ShowRowHeaders")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use ShowRowHeader instead")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowRowHeaders
        {
            get
            {
                // As with ShowColumnHeaders, Inherit reads as true because true is passed in as
                // the inherited visibility.
                return GetRowHeaderPrinted(true);
            }
            set
            {
                this.SetRowHeaderPrinted(value);
            }
        }

        /// <summary>
        /// Resolves ShowRowHeader: Inherit returns visible, Show returns true, Hide or any other
        /// value returns false.
        /// </summary>
        internal bool GetRowHeaderPrinted(bool visible)
        {
            if (this.ShowRowHeader == PrintHeader.Inherit)
            {
                return visible;
            }
            else if (this.ShowRowHeader == PrintHeader.Show)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts the obsolete bool form into Show or Hide, discarding any Inherit setting.
        /// </summary>
        internal void SetRowHeaderPrinted(bool show)
        {
            if (show)
            {
                this.ShowRowHeader = PrintHeader.Show;
            }
            else
            {
                this.ShowRowHeader = PrintHeader.Hide;
            }
        }

        /// <summary>
        /// Gets or sets whether or not to show shadows on printouts.  
		/// To show the shadow border, set this property to true.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowShadows")]
        internal bool ShowShadows
        {
            // Internal only; the XML writer does not emit it, but Deserialize accepts a
            // ShowShadows element.
            get { return shadows; }
            set { shadows = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to use the max for printouts.  Must be true.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.UseMax")]
        public bool UseMax
        {
            // Defaults to true; the Hashtable writer stores it only when it is false.
            get { return useMax; }
            set { useMax = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to print all pages, selected cells, selected pages / rows / columns, or current page.
        /// </summary>
        [DefaultValue(PrintType.All)]
        [FpDescription("PrintInfo.PrintType") ]
        public PrintType PrintType
        {
            // Defaults to PrintType.All, which the Hashtable writer omits.
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Gets or sets the start page number of the print range.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.PageStart")]
        public int PageStart
        {
            get { return pageStart; }
            // Also moves the zero-based page index: 5 gives page 4, and any value below 1,
            // including the -1 default, gives 0. SetObjectData assigns pageStart directly and so
            // does not update page.
            set { pageStart = value; page = value < 1 ? 0 : value - 1; }
        }

        /// <summary>
        /// Gets or sets the end page number of the print range.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.PageEnd")]
        public int PageEnd
        {
            get { return pageEnd; }
            set { pageEnd = value; }
        }

		/// <summary>
		/// Gets or sets whether or not to perform the advanced print operations 
		/// such as best fit, scaling, landscape, and page settings.
		/// </summary>
		[DefaultValue(false)]
		[FpDescription("PrintInfo.UseSmartPrint")]
		public bool UseSmartPrint
		{
			// Defaults to false; the Hashtable writer stores it only when it is true.
			get { return this.useSmartPrint; }
			set { this.useSmartPrint = value; }
		}

		/// <summary>
		/// Gets or sets the start column (0-based) of the print range.  
		/// Use either a number greater than or equal to 0 or -1 to have the 
		/// library set a default value for this property.
		/// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.ColStart")]
        public int ColStart
        {
            // Stored as given; -1 is the default, and no check here compares it with ColEnd or the
            // sheet size.
            get { return colStart; }
            set { colStart = value; }
        }

		/// <summary>
		/// Gets or sets the end column (0-based) of the print range.  
		/// Use either a number greater than or equal to 0 or -1 to have the 
		/// library set a default value for this property.
		/// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.ColEnd")]
        public int ColEnd
        {
            get { return colEnd; }
            set { colEnd = value; }
        }

		/// <summary>
		/// Gets or sets the start row (0-based) of the print range.  
		/// Use either a number greater than or equal to 0 or -1 to have the 
		/// library set a default value for this property.
		/// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RowStart")]
        public int RowStart
        {
            get { return rowStart; }
            set { rowStart = value; }
        }

		/// <summary>
		/// Gets or sets the end row (0-based) of the print range.  Use either a 
		/// number greater than or equal to 0 or -1 to have the library set a 
		/// default value for this property.
		/// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RowEnd")]
        public int RowEnd
        {
            get { return rowEnd; }
            set { rowEnd = value; }
        }

        /// <summary>
        /// Gets or sets whether or not the current print is a print preview.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.Preview")]
        internal bool Preview
        {
            get { return preview; }
            set { preview = value; }
        }

        /// <summary>
        /// Gets or sets the page number of the first page in preview and print.
        /// </summary>
        [DefaultValue(1)]
        [FpDescription("PrintInfo.FirstPageNumber")]
        public int FirstPageNumber
        {
            get { return firstPageNum; }
            set { firstPageNum = value; }
        }

        /// <summary>
        /// Gets or sets the name of the printer to use for printing.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("PrintInfo.Printer")]
        internal string Printer
        {
            get { return printer; }
            set { printer = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to show the printer dialog.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.ShowPrintDialog")]
        internal bool ShowPrintDialog
        {
            get { return showDialog; }
            set { showDialog = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to optimize columns to fit 
		/// the instantiated Graphics property's rendering context.
        /// </summary>
        [DefaultValue(false)]
		[FpDescription("PrintInfo.BestFitCols")]
		public bool BestFitCols
        {
            get
            {
                return bestFitCols;
            }
            set
            {
                bestFitCols = value;
            }
        }

		/// <summary>
		/// Gets or sets whether or not to optimize rows to fit 
		/// the instantiated Graphics property's rendering context.
		/// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.BestFitRows")]
        public bool BestFitRows
        {
            get { return bestFitRows; }
            set { bestFitRows = value; }
        }

        /// <summary>
        /// Gets or sets the zoom factor value for printing and previewing. 
		/// Values from 0 to 4 are accepted; other values are ignored.
        /// </summary>
        [DefaultValue(0.0f)]
        [FpDescription("PrintInfo.ZoomFactor")]
        public float ZoomFactor
        {
            get
            {
                return zoomFactor;
            }
            set
            {
                // Values outside 0 to 4 are dropped silently, keeping the previous value: setting
                // 5 after 1.5 leaves 1.5. NaN fails both comparisons and is dropped as well.
                if (value >= 0 && value <= 4)
                {
                    zoomFactor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the opacity of the shapes (values are 0 to 255).
        /// </summary>
        [DefaultValue(255)]
        [FpDescription("PrintInfo.Opacity")]
        public int Opacity
        {
            get
            {
                return this.opacity;
            }
            set
            {
                // Same silent rejection as ZoomFactor: 300 or -1 leave the previous opacity in
                // place.
                if (value >= 0 && value <= 255)
                {
                    this.opacity = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the print options for notes / attachements.
        /// </summary>
        [DefaultValue(PrintNotes.None)]
        [FpDescription("PrintInfo.PrintNotes")]
        public PrintNotes PrintNotes
        {
            get
            {
                return this.notes;
            }
            set
            {
                this.notes = value;
            }
        }

		/// <summary>
		/// Gets or sets whether shapes are printed.
		/// </summary>
		[DefaultValue(true)]
        [FpDescription("PrintInfo.PrintShapes")]
        internal bool PrintShapes
		{
			get
			{
				return this.objects;
			}
			set
			{
				this.objects = value;
			}
		}

        /// <summary>
        /// Gets or sets which paper size to print on.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("PrintInfo.PaperSize")]
        public PaperSize PaperSize
        {
            get
            {
                // May be null, meaning no paper override; the XML and Hashtable writers skip their
                // paper entries in that case.
                return this.paperSz;
            }
            set
            {
                this.paperSz = value;
            }
        }

        /// <summary>
        /// Gets or sets which paper tray / bin will supply paper for printing.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("PrintInfo.PaperSource")]
        public PaperSource PaperSource
        {
            get
            {
                // Persisted by the binary path as a whole object; the XML and Hashtable paths do
                // not carry it.
                return this.paperSrc;
            }
            set
            {
                this.paperSrc = value;
            }
        }

        /// <summary>
        /// Gets whether or not to print to a PDF file.  Always true; setting it has no effect.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.PrintToPdf")]
        internal bool PrintToPdf
        {
            get
            {
                // The setter body is empty, so assignments from the XML loader or elsewhere cannot
                // change this result.
                return true;
            }
            set
            {
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Returns no string representation for the print settings.
        /// </summary>
        /// <returns>Always null.</returns>
        public override string ToString()
        {
            // Any caller that formats this object as text receives null rather than a description.
            return null;
        }

		#endregion Public Methods

        #region Serialization

        /// <summary>
        /// Writes each setting as a child element of whatever element the caller has open, without
        /// a surrounding element of its own, and always returns true.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter w)
        {
            // Strings go through the shared serializer helper, while numbers and bools are
            // formatted with the invariant culture so a reader in any locale parses them, e.g. 1.5
            // rather than 1,5.
            Model.Serializer.SerializeString(Header, "Header", w);
            Model.Serializer.SerializeString(Footer, "Footer", w);
            w.WriteElementString("ZoomFactor", ZoomFactor.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("FirstPageNumber", FirstPageNumber.ToString(CultureInfo.InvariantCulture));
            Model.Serializer.SerializeEnum(Orientation, "Orientation", w);
            Model.Serializer.SerializeEnum(PrintType, "PrintType", w);
            Model.Serializer.SerializeEnum(PageOrder, "PageOrder", w);
            // bool.ToString produces True or False with a capital letter; Deserialize lowercases
            // the text before XmlConvert.ToBoolean, which only accepts the lower-case forms.
            w.WriteElementString("BestFitCols", BestFitCols.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("BestFitRows", BestFitRows.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("PageStart", PageStart.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("PageEnd", PageEnd.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("ColStart", ColStart.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("ColEnd", ColEnd.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("RowStart", RowStart.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("RowEnd", RowEnd.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("ShowBorder", ShowBorder.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("ShowGrid", ShowGrid.ToString(CultureInfo.InvariantCulture));
            Model.Serializer.SerializeEnum(ShowColumnHeader, "ShowColumnHeader", w);
            Model.Serializer.SerializeEnum(ShowRowHeader, "ShowRowHeader", w);
            Model.Serializer.SerializeEnum(ShowColumnFooter, "ShowColumnFooter", w);
            w.WriteElementString("ShowColumnFooterEachPage", ShowColumnFooterEachPage.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("ShowTitle", ShowTitle.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("ShowSubtitle", ShowSubtitle.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("UseMax", UseMax.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("UseSmartPrint", UseSmartPrint.ToString(CultureInfo.InvariantCulture));
            // Rules are written only when they differ from the default three-rule set; when no
            // SmartPrintRule element is present, Deserialize leaves the existing collection
            // unchanged.
            if (ShouldSerializeSmartPrintRules())
            {
                foreach (SmartPrintRule r in rules)
                {
                    // Each rule is written with this assembly passed to the helper, and read back
                    // by CreateObjectInstanceAndDeserialize in Deserialize.
                    Model.Serializer.SerializeObject(
                        r,
                        "SmartPrintRule",
                        w,
                        Assembly.GetExecutingAssembly());
                }
            }

            // The margin element is written only when a margin property differs from its declared
            // default.
            if (ShouldSerializeMargin())
            {
                // The margin writes its own children inside this element; Deserialize hands the
                // extracted node back to the margin's Deserialize.
                w.WriteStartElement("Margin");
                ((ISerializeSupport)Margin).Serialize(w);
                w.WriteEndElement();
            }

            // Opacity and PrintNotes are always written, even at their defaults 255 and None.
            w.WriteElementString("Opacity", Opacity.ToString(CultureInfo.InvariantCulture));

            Model.Serializer.SerializeEnum(PrintNotes, "PrintNotes", w);

            // Writes Height, Kind, PaperName and Width inside a PaperSize element; Deserialize
            // uses the Height, PaperName and Width children to rebuild it.
            if (PaperSize != null)
            {
                w.WriteStartElement("PaperSize");
                w.WriteElementString("Height",
                    PaperSize.Height.ToString(CultureInfo.InvariantCulture));
                Model.Serializer.SerializeEnum(PaperSize.Kind, "Kind", w);
                w.WriteElementString("PaperName", PaperSize.PaperName);
                w.WriteElementString("Width",
                    PaperSize.Width.ToString(CultureInfo.InvariantCulture));
                w.WriteEndElement();
            }
            // The paper size is also handed to the generic object serializer under the same
            // element name.
            Model.Serializer.SerializeObject(
                PaperSize,
                "PaperSize",
                w,
                Assembly.GetExecutingAssembly());

            Model.Serializer.SerializeEnum(Centering, "Centering", w);
            // The Colors element appears only for a non-empty array, with one ColorItem per entry
            // in array order.
            if (this.colorList != null && this.colorList.Length > 0)
            {
                w.WriteStartElement("Colors");
                for (int i = 0; i < this.colorList.Length; i++)
                {
                    Model.Serializer.SerializeColor(
                        colorList[i],
                        "ColorItem",
                        w);
                }
                w.WriteEndElement();
            }
            // Likewise, the Images element appears only for a non-empty array, with one ImagesItem
            // per entry in order.
            if (this.imgList != null && this.imgList.Length > 0)
            {
                w.WriteStartElement("Images");
                for (int i = 0; i < this.imgList.Length; i++)
                {
                    Model.Serializer.SerializeImage(
                        imgList[i],
                        "ImagesItem",
                        w);
                }
                w.WriteEndElement();
            }

            // Repeat bounds, smart-print page counts and heights are always written, even at their
            // defaults.
            w.WriteElementString("RepeatColStart", RepeatColStart.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("RepeatColEnd", RepeatColEnd.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("RepeatRowStart", RepeatRowStart.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("RepeatRowEnd", RepeatRowEnd.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("SmartPrintPagesTall", SmartPrintPagesTall.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("SmartPrintPagesWide", SmartPrintPagesWide.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("HeaderHeight", HeaderHeight.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("FooterHeight", FooterHeight.ToString(CultureInfo.InvariantCulture));

            // No failure path: the method returns true once every element is written.
            return true;
        }

        /// <summary>
        /// Reads a flat element stream with a small state machine: a start element raises a flag
        /// naming the setting, the next text node is parsed according to the first raised flag, and
        /// the matching end element lowers it. Unknown elements are skipped. Values go through the
        /// setters, so ZoomFactor, Opacity, PageStart and AbortMessage apply their own rules.
        /// Always returns true.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader r)
        {
            // False after a helper has moved the reader itself, so the next pass examines the node
            // the reader now stands on instead of calling Read first.
            bool goDown = true;
            bool readZoomFactor = false;
            bool readFirstPageNumber = false;
            bool readOrientation = false;
            bool readType = false;
            bool readPageOrder = false;
            bool readBestFitCols = false;
            bool readBestFitRows = false;
            bool readPageStart = false;
            bool readPageEnd = false;
            bool readColStart = false;
            bool readColEnd = false;
            bool readRowStart = false;
            bool readRowEnd = false;
            bool readPreview = false;
            bool readShowBorder = false;
            bool readShowGrid = false;
            bool readShowColor = false;
            bool readShowShadows = false;
            bool readShowColumnHeader = false;
            bool readShowColumnHeaders = false;
            bool readShowRowHeader = false;
            bool readShowColumnFooter = false;
            bool readShowColumnFooterEachPage = false;
            bool readShowTitle = false;
            bool readShowSubtitle = false;
            bool readShowRowHeaders = false;
            bool readShowPrintDialog = false;
            bool readUseMax = false;
            bool readUseSmartPrint = false;
            bool readOpacity = false;
            bool readPrintNotes = false;
            bool readPaperSize = false;
            bool readPaperHeight = false;
            bool readPaperName = false;
            bool readPaperWidth = false;
            bool readPrintShapes = false;
            bool readPagesTall = false;
            bool readPagesWide = false;
            bool readCentering = false;
            bool readRepeatColStart = false;
            bool readRepeatColEnd = false;
            bool readRepeatRowStart = false;
            bool readRepeatRowEnd = false;
            bool readImages = false;
            bool inImage = false;
            bool readColors = false;
            bool inColor = false;
            bool readHeaderHeight = false;
            bool readFooterHeight = false;
            bool readPdfFileName = false;
            // Color and image items are buffered while reading and converted only after the loop,
            // so input without items leaves colorList and imgList untouched.
            ArrayList cls = new ArrayList();
            ArrayList imgs = new ArrayList();

            // Paper size parts are collected here and combined only at the closing PaperSize tag.
            int paperSzHeight = 0;
            string paperSzName = null;
            int paperSzWidth = 0;

            // Marks the first SmartPrintRule so the existing rules, such as the default set, are
            // cleared once and every later rule is appended.
            bool first = true;

            // The loop runs until Read reports the end of input; there is no other exit.
            while (true)
            {
                #region Move to next node

                if (goDown)
                {

                    // Read returns false at the end of the input, which ends the loop.
                    if (!r.Read())
                    {
                        break;
                    }
                }
                else
                {
                    // Consumes the skipped Read once, so the following pass reads normally again.
                    goDown = true;
                }

                #endregion Move to next node

                // Node types other than Element, Text and EndElement, such as whitespace or
                // comments, fall through the switch without effect.
                switch (r.NodeType)
                {
                    // start element node
                    case XmlNodeType.Element:
                        // String settings are read in one step by the helper as soon as the
                        // element starts; the other settings wait for their text node.
                        if (r.Name.Equals("AbortMessage"))
                        {
                            this.AbortMessage =
                                Model.Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("Printer"))
                        {
                            // Printer, JobName, AbortMessage, Preview, ShowColor, ShowShadows,
                            // ShowPrintDialog and PrintShapes are accepted by this reader even
                            // though Serialize does not emit them.
                            this.Printer =
                                Model.Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("JobName"))
                        {
                            this.JobName =
                                Model.Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("Header"))
                        {
                            this.Header =
                                Model.Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("Footer"))
                        {
                            this.Footer =
                                Model.Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("ZoomFactor"))
                        {
                            // From here on an element only raises its flag; the value is taken
                            // from its text node in the Text case below.
                            readZoomFactor = true;
                        }
                        else if (r.Name.Equals("FirstPageNumber"))
                        {
                            readFirstPageNumber = true;
                        }
                        else if (r.Name.Equals("Orientation"))
                        {
                            readOrientation = true;
                        }
                        else if (r.Name.Equals("PrintType"))
                        {
                            readType = true;
                        }
                        else if (r.Name.Equals("PageOrder"))
                        {
                            readPageOrder = true;
                        }
                        else if (r.Name.Equals("BestFitCols"))
                        {
                            readBestFitCols = true;
                        }
                        else if (r.Name.Equals("BestFitRows"))
                        {
                            readBestFitRows = true;
                        }
                        else if (r.Name.Equals("PageStart"))
                        {
                            readPageStart = true;
                        }
                        else if (r.Name.Equals("PageEnd"))
                        {
                            readPageEnd = true;
                        }
                        else if (r.Name.Equals("ColStart"))
                        {
                            readColStart = true;
                        }
                        else if (r.Name.Equals("ColEnd"))
                        {
                            readColEnd = true;
                        }
                        else if (r.Name.Equals("RowStart"))
                        {
                            readRowStart = true;
                        }
                        else if (r.Name.Equals("RowEnd"))
                        {
                            readRowEnd = true;
                        }
                        else if (r.Name.Equals("Preview"))
                        {
                            readPreview = true;
                        }
                        else if (r.Name.Equals("ShowBorder"))
                        {
                            readShowBorder = true;
                        }
                        else if (r.Name.Equals("ShowGrid"))
                        {
                            readShowGrid = true;
                        }
                        else if (r.Name.Equals("ShowColor"))
                        {
                            readShowColor = true;
                        }
                        else if (r.Name.Equals("ShowShadows"))
                        {
                            readShowShadows = true;
                        }
                        else if (r.Name.Equals("ShowColumnHeader"))
                        {
                            readShowColumnHeader = true;
                        }
                        else if (r.Name.Equals("ShowColumnHeaders"))
                        {
                            // ShowColumnHeaders, like ShowRowHeaders, is the older bool element;
                            // its text is mapped to Show or Hide in the Text case.
                            readShowColumnHeaders = true;
                        }
                        else if (r.Name.Equals("ShowRowHeader"))
                        {
                            readShowRowHeader = true;
                        }
                        else if (r.Name.Equals("ShowColumnFooter"))
                        {
                            readShowColumnFooter = true;
                        }
                        else if (r.Name.Equals("ShowColumnFooterEachPage"))
                        {
                            readShowColumnFooterEachPage = true;
                        }
                        else if (r.Name.Equals("ShowTitle"))
                        {
                            readShowTitle = true;
                        }
                        else if (r.Name.Equals("ShowSubtitle"))
                        {
                            readShowSubtitle = true;
                        }
                        else if (r.Name.Equals("ShowRowHeaders"))
                        {
                            readShowRowHeaders = true;
                        }
                        else if (r.Name.Equals("ShowPrintDialog"))
                        {
                            readShowPrintDialog = true;
                        }
                        else if (r.Name.Equals("UseMax"))
                        {
                            readUseMax = true;
                        }
                        else if (r.Name.Equals("UseSmartPrint"))
                        {
                            readUseSmartPrint = true;
                        }
                        else if (r.Name.Equals("Opacity"))
                        {
                            readOpacity = true;
                        }
                        else if (r.Name.Equals("PrintNotes"))
                        {
                            readPrintNotes = true;
                        }
                        else if (r.Name.Equals("PaperSize"))
                        {
                            // Height, PaperName and Width count as paper values only while inside
                            // PaperSize, so elements with those names elsewhere are not taken for
                            // paper data.
                            readPaperSize = true;
                        }
                        else if (readPaperSize && r.Name.Equals("Height"))
                        {
                            readPaperHeight = true;
                        }
                        else if (readPaperSize && r.Name.Equals("PaperName"))
                        {
                            readPaperName = true;
                        }
                        else if (readPaperSize && r.Name.Equals("Width"))
                        {
                            readPaperWidth = true;
                        }
                        else if (r.Name.Equals("PrintShapes"))
                        {
                            readPrintShapes = true;
                        }
                        else if (r.Name.Equals("SmartPrintPagesTall"))
                        {
                            readPagesTall = true;
                        }
                        else if (r.Name.Equals("SmartPrintPagesWide"))
                        {
                            readPagesWide = true;
                        }
                        else if (r.Name.Equals("Centering"))
                        {
                            readCentering = true;
                        }
                        else if (r.Name.Equals("RepeatColStart"))
                        {
                            readRepeatColStart = true;
                        }
                        else if (r.Name.Equals("RepeatColEnd"))
                        {
                            readRepeatColEnd = true;
                        }
                        else if (r.Name.Equals("RepeatRowStart"))
                        {
                            readRepeatRowStart = true;
                        }
                        else if (r.Name.Equals("RepeatRowEnd"))
                        {
                            readRepeatRowEnd = true;
                        }
                        else if (r.Name.Equals("Images"))
                        {
                            // A second Images element discards items collected from an earlier
                            // one; Colors behaves the same.
                            readImages = true;
                            imgs.Clear();
                        }
                        else if (readImages && r.Name.Equals("ImagesItem"))
                        {
                            // XmlNodeReader reports no end element for an empty ImagesItem, so
                            // inImage stays set after one. When the next non-empty item starts
                            // with inImage still set, string.Empty is recorded first as the entry
                            // for the empty item, and then the new item's text follows.
                            if (!inImage || r.IsEmptyElement)
                            {
                                inImage = true;
                            }
                            else
                            {
                                imgs.Add(string.Empty);
                            }
                        }
                        else if (r.Name.Equals("Colors"))
                        {
                            // Colors mirrors Images: the buffer is cleared and ColorItem children
                            // are collected until the closing tag.
                            readColors = true;
                            cls.Clear();
                        }
                        else if (readColors && r.Name.Equals("ColorItem"))
                        {
                            // Same handling as for images: an empty ColorItem leaves inColor set,
                            // and the next non-empty item first records Color.Empty for it.
                            if (!inColor || r.IsEmptyElement)
                            {
                                inColor = true;
                            }
                            else
                            {
                                cls.Add(Color.Empty);
                            }
                        }
                        else if (r.Name.Equals("HeaderHeight"))
                        {
                            readHeaderHeight = true;
                        }
                        else if (r.Name.Equals("FooterHeight"))
                        {
                            readFooterHeight = true;
                        }
                        else if (r.Name.Equals("PdfFileName"))
                        {
                            // Recognised so that its end tag lowers the flag; no Text branch
                            // handles this flag, so its content is dropped.
                            readPdfFileName = true;
                        }
                        else if (r.Name.Equals("SmartPrintRule"))
                        {
                            // Clearing happens only once per call, so the defaults are dropped
                            // only when at least one rule element is present.
                            if (first)
                            {
                                rules.Clear();
                                first = false;
                            }

                            // The helper reads the whole rule element; a null result is skipped
                            // instead of added.
                            SmartPrintRule rule = (SmartPrintRule)Model.Serializer.
                                CreateObjectInstanceAndDeserialize(r, typeof(SmartPrintRule));
                            if (rule != null)
                            {
                                rules.Add(rule);
                            }
                            // The helper has already advanced the reader past the rule, so the
                            // next pass must not call Read again.
                            goDown = false;
                        }
                        else if (r.Name.Equals("Margin"))
                        {
                            ((ISerializeSupport)margin).Deserialize(Model.Serializer.ExtractNode(r));
                            // ExtractNode and the margin's Deserialize have consumed the Margin
                            // element, so the next pass works on the current node without reading.
                            goDown = false;
                        }
                        break;

                    // text node
                    case XmlNodeType.Text:
                        // Only the first raised flag in this chain receives the text, so the order
                        // matters if more than one flag is set; the ShowColumnHeader,
                        // ShowRowHeader and column-footer flags are tested after the image and
                        // color flags.
                        if (readZoomFactor)
                        {
                            // XmlConvert parses with invariant rules, matching the writer; the
                            // setter then drops values outside 0 to 4.
                            this.ZoomFactor =
                                XmlConvert.ToSingle(r.Value);
                        }
                        else if (readFirstPageNumber)
                        {
                            this.FirstPageNumber =
                                XmlConvert.ToInt32(r.Value);
                        }
                        else if (readOrientation)
                        {
                            // Enum text is converted by the shared helper; the same route is used
                            // for PrintType, PageOrder, PrintNotes, Centering and the PrintHeader
                            // settings.
                            this.Orientation = (PrintOrientation)
                                Model.Serializer.DeserializeEnumValue(r.Value, typeof(PrintOrientation));
                        }
                        else if (readType)
                        {
                            this.PrintType = (PrintType)
                                Model.Serializer.DeserializeEnumValue(r.Value, typeof(PrintType));
                        }
                        else if (readPageOrder)
                        {
                            this.PageOrder = (PrintPageOrder)
                                Model.Serializer.DeserializeEnumValue(r.Value, typeof(PrintPageOrder));
                        }
                        else if (readBestFitCols)
                        {
                            // Lowercasing turns the writer's True or False into the forms
                            // XmlConvert.ToBoolean accepts; the same step is repeated for each
                            // bool below.
                            this.BestFitCols =
                                XmlConvert.ToBoolean(
                                r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (readBestFitRows)
                        {
                            this.BestFitRows =
                                XmlConvert.ToBoolean(
                                r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (readPageStart)
                        {
                            // Through the PageStart setter, so page is updated as well, e.g. text
                            // 3 gives page 2.
                            this.PageStart =
                                XmlConvert.ToInt32(r.Value);
                        }
                        else if (readPageEnd)
                        {
                            this.PageEnd =
                                XmlConvert.ToInt32(r.Value);
                        }
                        else if (readColStart)
                        {
                            this.ColStart =
                                XmlConvert.ToInt32(r.Value);
                        }
                        else if (readColEnd)
                        {
                            this.ColEnd =
                                XmlConvert.ToInt32(r.Value);
                        }
                        else if (readRowStart)
                        {
                            this.RowStart =
                                XmlConvert.ToInt32(r.Value);
                        }
                        else if (readRowEnd)
                        {
                            this.RowEnd =
                                XmlConvert.ToInt32(r.Value);
                        }
                        else if (readPreview)
                        {
                            this.Preview =
                                XmlConvert.ToBoolean(
                                r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (readShowBorder)
                        {
                            this.ShowBorder =
                               XmlConvert.ToBoolean(
                               r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (readShowGrid)
                        {
                            this.ShowGrid =
                                XmlConvert.ToBoolean(
                                r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (readShowColor)
                        {
                            this.ShowColor =
                               XmlConvert.ToBoolean(
                               r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (readShowShadows)
                        {
                            this.ShowShadows =
                                XmlConvert.ToBoolean(
                                r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (readShowColumnHeaders)
                        {
                            // The older bool form can only give Show or Hide, never Inherit.
                            this.ShowColumnHeader =
                                XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture)) ? PrintHeader.Show : PrintHeader.Hide;
                        }
                        else if (readShowRowHeaders)
                        {
                            this.ShowRowHeader =
                                XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture)) ? PrintHeader.Show : PrintHeader.Hide;
                        }
                        else if (readShowPrintDialog)
                        {
                            this.ShowPrintDialog =
                                XmlConvert.ToBoolean(
                                r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (readUseMax)
                        {
                            this.UseMax =
                                XmlConvert.ToBoolean(
                                r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (readUseSmartPrint)
                        {
                            this.UseSmartPrint =
                                XmlConvert.ToBoolean(
                                r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (readOpacity)
                        {
                            // Lowercasing has no effect on digits; the Opacity setter then drops
                            // values outside 0 to 255.
                            this.Opacity =
                                XmlConvert.ToInt32(
                                r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (readPrintNotes)
                        {
                            this.PrintNotes = (PrintNotes)
                                Model.Serializer.DeserializeEnumValue(r.Value, typeof(PrintNotes));
                        }
                        else if (readPaperHeight)
                        {
                            // Held in locals until the closing PaperSize tag, in whatever order
                            // the three children arrive.
                            paperSzHeight =
                                XmlConvert.ToInt32(r.Value);
                        }
                        else if (readPaperName)
                        {
                            paperSzName = r.Value;
                        }
                        else if (readPaperWidth)
                        {
                            paperSzWidth =
                                XmlConvert.ToInt32(r.Value);
                        }
                        else if (readPrintShapes)
                        {
                            this.PrintShapes =
                                XmlConvert.ToBoolean(
                                r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (readPagesTall)
                        {
                            this.SmartPrintPagesTall =
                                XmlConvert.ToInt32(r.Value);
                        }
                        else if (readPagesWide)
                        {
                            this.SmartPrintPagesWide =
                                XmlConvert.ToInt32(r.Value);
                        }
                        else if (readCentering)
                        {
                            this.Centering = (Centering)
                                Model.Serializer.DeserializeEnumValue(r.Value, typeof(Centering));
                        }
                        else if (readRepeatColStart)
                        {
                            this.RepeatColStart =
                                XmlConvert.ToInt32(r.Value);
                        }
                        else if (readRepeatColEnd)
                        {
                            this.RepeatColEnd =
                                XmlConvert.ToInt32(r.Value);
                        }
                        else if (readRepeatRowStart)
                        {
                            this.RepeatRowStart =
                                XmlConvert.ToInt32(r.Value);
                        }
                        else if (readRepeatRowEnd)
                        {
                            this.RepeatRowEnd =
                                XmlConvert.ToInt32(r.Value);
                        }
                        else if (inImage)
                        {
                            // Raw item text is buffered and converted to an image after the loop.
                            imgs.Add(r.Value);
                        }
                        else if (inColor)
                        {
                            cls.Add(r.Value);
                        }
                        else if (readShowColumnHeader)
                        {
                            // The newer three-way form, which can restore Inherit; ShowRowHeader
                            // and ShowColumnFooter below work the same way.
                            this.ShowColumnHeader = (PrintHeader)
                                Model.Serializer.DeserializeEnumValue(r.Value, typeof(PrintHeader));
                        }
                        else if (readShowRowHeader)
                        {
                            this.ShowRowHeader = (PrintHeader)
                                Model.Serializer.DeserializeEnumValue(r.Value, typeof(PrintHeader));
                        }
                        else if (readShowColumnFooter)
                        {
                            this.ShowColumnFooter = (PrintHeader)
                                Model.Serializer.DeserializeEnumValue(r.Value, typeof(PrintHeader));
                        }
                        else if (readShowColumnFooterEachPage)
                        {
                            this.ShowColumnFooterEachPage =
                                XmlConvert.ToBoolean(
                                r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (readShowTitle)
                        {
                            this.ShowTitle =
                                XmlConvert.ToBoolean(
                                r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (readShowSubtitle)
                        {
                            this.ShowSubtitle =
                                XmlConvert.ToBoolean(
                                r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (readHeaderHeight)
                        {
                            this.HeaderHeight =
                                XmlConvert.ToInt32(r.Value);
                        }
                        else if (readFooterHeight)
                        {
                            this.FooterHeight =
                                XmlConvert.ToInt32(r.Value);
                        }
                        break;

                    //end element node
                    case XmlNodeType.EndElement:
                        // Each flag is lowered only by the end tag of the same name, so later text
                        // nodes are not applied to a finished setting.
                        if (readZoomFactor && r.Name.Equals("ZoomFactor"))
                        {
                            readZoomFactor = false;
                        }
                        else if (readFirstPageNumber && r.Name.Equals("FirstPageNumber"))
                        {
                            readFirstPageNumber = false;
                        }
                        else if (readOrientation && r.Name.Equals("Orientation"))
                        {
                            readOrientation = false;
                        }
                        else if (readType && r.Name.Equals("PrintType"))
                        {
                            readType = false;
                        }
                        else if (readPageOrder && r.Name.Equals("PageOrder"))
                        {
                            readPageOrder = false;
                        }
                        else if (readBestFitCols && r.Name.Equals("BestFitCols"))
                        {
                            readBestFitCols = false;
                        }
                        else if (readBestFitRows && r.Name.Equals("BestFitRows"))
                        {
                            readBestFitRows = false;
                        }
                        else if (readPageStart && r.Name.Equals("PageStart"))
                        {
                            readPageStart = false;
                        }
                        else if (readPageEnd && r.Name.Equals("PageEnd"))
                        {
                            readPageEnd = false;
                        }
                        else if (readColStart && r.Name.Equals("ColStart"))
                        {
                            readColStart = false;
                        }
                        else if (readColEnd && r.Name.Equals("ColEnd"))
                        {
                            readColEnd = false;
                        }
                        else if (readRowStart && r.Name.Equals("RowStart"))
                        {
                            readRowStart = false;
                        }
                        else if (readRowEnd && r.Name.Equals("RowEnd"))
                        {
                            readRowEnd = false;
                        }
                        else if (readPreview && r.Name.Equals("Preview"))
                        {
                            readPreview = false;
                        }
                        else if (readShowBorder && r.Name.Equals("ShowBorder"))
                        {
                            readShowBorder = false;
                        }
                        else if (readShowGrid && r.Name.Equals("ShowGrid"))
                        {
                            readShowGrid = false;
                        }
                        else if (readShowColor && r.Name.Equals("ShowColor"))
                        {
                            readShowColor = false;
                        }
                        else if (readShowShadows && r.Name.Equals("ShowShadows"))
                        {
                            readShowShadows = false;
                        }
                        else if (readShowColumnHeader && r.Name.Equals("ShowColumnHeader"))
                        {
                            readShowColumnHeader = false;
                        }
                        else if (readShowColumnHeaders && r.Name.Equals("ShowColumnHeaders"))
                        {
                            readShowColumnHeaders = false;
                        }
                        else if (readShowRowHeader && r.Name.Equals("ShowRowHeader"))
                        {
                            readShowRowHeader = false;
                        }
                        else if (readShowColumnFooter && r.Name.Equals("ShowColumnFooter"))
                        {
                            readShowColumnFooter = false;
                        }
                        else if (readShowColumnFooterEachPage && r.Name.Equals("ShowColumnFooterEachPage"))
                        {
                            readShowColumnFooterEachPage = false;
                        }
                        else if (readShowTitle && r.Name.Equals("ShowTitle"))
                        {
                            readShowTitle = false;
                        }
                        else if (readShowSubtitle && r.Name.Equals("ShowSubtitle"))
                        {
                            readShowSubtitle = false;
                        }
                        else if (readShowRowHeaders && r.Name.Equals("ShowRowHeaders"))
                        {
                            readShowRowHeaders = false;
                        }
                        else if (readShowPrintDialog && r.Name.Equals("ShowPrintDialog"))
                        {
                            readShowPrintDialog = false;
                        }
                        else if (readUseMax && r.Name.Equals("UseMax"))
                        {
                            readUseMax = false;
                        }
                        else if (readUseSmartPrint && r.Name.Equals("UseSmartPrint"))
                        {
                            readUseSmartPrint = false;
                        }
                        else if (readOpacity && r.Name.Equals("Opacity"))
                        {
                            readOpacity = false;
                        }
                        else if (readPrintNotes && r.Name.Equals("PrintNotes"))
                        {
                            readPrintNotes = false;
                        }
                        else if (readPaperSize && r.Name.Equals("Height"))
                        {
                            readPaperHeight = false;
                        }
                        else if (readPaperSize && r.Name.Equals("PaperName"))
                        {
                            readPaperName = false;
                        }
                        else if (readPaperSize && r.Name.Equals("Width"))
                        {
                            readPaperWidth = false;
                        }
                        else if (readPaperSize && r.Name.Equals("PaperSize"))
                        {
                            // Children that were missing leave the name null and width or height 0
                            // in the constructed PaperSize.
                            this.PaperSize = new PaperSize(paperSzName, paperSzWidth, paperSzHeight);
                            readPaperSize = false;
                        }
                        else if (readPrintShapes && r.Name.Equals("PrintShapes"))
                        {
                            readPrintShapes = false;
                        }
                        else if (readCentering && r.Name.Equals("Centering"))
                        {
                            readCentering = false;
                        }
                        else if (readRepeatColStart && r.Name.Equals("RepeatColStart"))
                        {
                            readRepeatColStart = false;
                        }
                        else if (readRepeatColEnd && r.Name.Equals("RepeatColEnd"))
                        {
                            readRepeatColEnd = false;
                        }
                        else if (readRepeatRowStart && r.Name.Equals("RepeatRowStart"))
                        {
                            readRepeatRowStart = false;
                        }
                        else if (readRepeatRowEnd && r.Name.Equals("RepeatRowEnd"))
                        {
                            readRepeatRowEnd = false;
                        }
                        else if (readImages && r.Name.Equals("Images"))
                        {
                            // Closing Images also ends any item still open, which covers a
                            // trailing empty ImagesItem; Colors does the same below.
                            readImages = false;
                            if (inImage)
                            {
                                inImage = false;
                            }
                        }
                        else if (inImage && r.Name.Equals("ImagesItem"))
                        {
                            // Ends a non-empty item so its following siblings are treated as new
                            // entries.
                            inImage = false;
                        }
                        else if (readColors && r.Name.Equals("Colors"))
                        {
                            readColors = false;
                            if (inColor)
                            {
                                inColor = false;
                            }
                        }
                        else if (inColor && r.Name.Equals("ColorItem"))
                        {
                            inColor = false;
                        }
                        else if (readPagesTall && r.Name.Equals("SmartPrintPagesTall"))
                        {
                            readPagesTall = false;
                        }
                        else if (readPagesWide && r.Name.Equals("SmartPrintPagesWide"))
                        {
                            readPagesWide = false;
                        }
                        else if (readHeaderHeight && r.Name.Equals("HeaderHeight"))
                        {
                            readHeaderHeight = false;
                        }
                        else if (readFooterHeight && r.Name.Equals("FooterHeight"))
                        {
                            readFooterHeight = false;
                        }
                        else if (readPdfFileName)
                        {
                            if (r.Name.Equals("PdfFileName"))
                            {
                                readPdfFileName = false;
                            }
                        }
                        break;
                }
            }

            // Entries are either Color.Empty placeholders, kept as they are, or strings parsed by
            // the color helper.
            if (cls != null && cls.Count > 0)
            {
                ArrayList colors = new ArrayList();
                foreach (object s in cls)
                {
                    colors.Add(s is Color ? s : (object)Model.Serializer.DeserializeColorValue((string)s));
                }
                // The new array replaces colorList only when at least one item was read.
                this.colorList = (Color[])colors.ToArray(typeof(Color));
            }

            // Each string, including string.Empty placeholders, goes through the image helper, and
            // the result replaces imgList.
            if (imgs != null && imgs.Count > 0)
            {
                ArrayList images = new ArrayList();
                foreach (string s in imgs)
                {
                    images.Add(Model.Serializer.DeserializeImage(s));
                }
                this.imgList = (Image[])images.ToArray(typeof(Image));
            }

            // No failure path here; parse errors from XmlConvert or the helpers surface as
            // exceptions instead.
            return true;
        }

        /// <summary>
        /// Used for serialization of print info on sheet view.
        /// </summary>
        /// <returns></returns>
        internal Hashtable GetObjectData()
        {
            // Builds a compact state table with short keys that SetObjectData reads back, holding
            // only values that differ from the default constructor's; an instance changed only to
            // ZoomFactor 1.5, with a default margin, yields the single entry zf = 1.5.
            Hashtable ht = new Hashtable();
            // Null and empty header text are both treated as absent; Footer below follows the same
            // rule.
            if (this.Header != null && this.Header.Length > 0)
            {
                ht.Add("h", this.Header);
            }
            if (this.Footer != null && this.Footer.Length > 0)
            {
                ht.Add("f", this.Footer);
            }
            // Numbers and enums are compared with the default constructor's values: 0 for zoom, 1
            // for the first page number, Auto for orientation and page order.
            if (this.ZoomFactor != 0)
            {
                ht.Add("zf", this.ZoomFactor);
            }
            if (this.FirstPageNumber != 1)
            {
                ht.Add("fpn", this.FirstPageNumber);
            }
            if (this.Orientation != PrintOrientation.Auto)
            {
                ht.Add("o", this.Orientation);
            }
            if (this.PrintType != PrintType.All)
            {
                ht.Add("pt", this.PrintType);
            }
            if (this.PageOrder != PrintPageOrder.Auto)
            {
                ht.Add("po", this.PageOrder);
            }
            // Each bool is stored only in its non-default state, so for example bfc appears only
            // as true and sb only as false.
            if (this.BestFitCols)
            {
                ht.Add("bfc", this.BestFitCols);
            }
            if (this.BestFitRows)
            {
                ht.Add("bfr", this.BestFitRows);
            }
            if (this.PageStart != -1)
            {
                ht.Add("ps", this.PageStart);
            }
            if (this.PageEnd != -1)
            {
                ht.Add("pe", this.PageEnd);
            }
            if (this.ColStart != -1)
            {
                ht.Add("cs", this.ColStart);
            }
            if (this.ColEnd != -1)
            {
                ht.Add("ce", this.ColEnd);
            }
            if (this.RowStart != -1)
            {
                ht.Add("rs", this.RowStart);
            }
            if (this.RowEnd != -1)
            {
                ht.Add("re", this.RowEnd);
            }
            // ShowBorder, ShowGrid and the title flags default to true, so they are stored only
            // when switched off.
            if (!this.ShowBorder)
            {
                ht.Add("sb", this.ShowBorder);
            }
            if (!this.ShowGrid)
            {
                ht.Add("sg", this.ShowGrid);
            }
            // The three PrintHeader settings are stored only when they are not Inherit.
            if (this.ShowColumnHeader != PrintHeader.Inherit)
            {
                ht.Add("sch", this.ShowColumnHeader);
            }
            if (this.ShowColumnFooter != PrintHeader.Inherit)
            {
                ht.Add("scf", this.ShowColumnFooter);
            }
            if (this.ShowRowHeader != PrintHeader.Inherit)
            {
                ht.Add("srh", this.ShowRowHeader);
            }
            if (!this.ShowColumnFooterEachPage)
            {
                ht.Add("scfe", this.ShowColumnFooterEachPage);
            }
            if (!this.ShowTitle)
            {
                ht.Add("st", this.ShowTitle);
            }
            if (!this.ShowSubtitle)
            {
                ht.Add("sut", this.ShowSubtitle);
            }
            if (!this.UseMax)
            {
                ht.Add("um", this.UseMax);
            }
            if (this.UseSmartPrint)
            {
                ht.Add("usp", this.UseSmartPrint);
            }
            // The rule collection itself goes into the table, not a copy.
            if (this.ShouldSerializeSmartPrintRules())
            {
                ht.Add("sr", this.rules);
            }
            // The margin object is stored only when one of its properties differs from its
            // declared default.
            if (this.ShouldSerializeMargin())
            {
                ht.Add("m", this.Margin);
            }
            if (this.Opacity != 255)
            {
                ht.Add("oy", this.Opacity);
            }
            if (this.PrintNotes != PrintNotes.None)
            {
                ht.Add("pn", this.PrintNotes);
            }
            // Paper size is split into four entries; SetObjectData rebuilds it from height, name
            // and width.
            if (this.PaperSize != null)
            {
                ht.Add("psh", this.PaperSize.Height);
                ht.Add("psk", this.PaperSize.Kind);
                ht.Add("psn", this.PaperSize.PaperName);
                ht.Add("psw", this.PaperSize.Width);
            }
            if (this.Centering != Centering.None)
            {
                ht.Add("c", this.Centering);
            }
            // Arrays are stored only when non-empty and are shared with the table, not copied.
            if (this.colorList != null && this.colorList.Length > 0)
            {
                ht.Add("cl", this.colorList);
            }
            if (this.imgList != null && this.imgList.Length > 0)
            {
                ht.Add("il", this.imgList);
            }
            if (this.RepeatColStart != -1)
            {
                ht.Add("rcs", this.RepeatColStart);
            }
            if (this.RepeatColEnd != -1)
            {
                ht.Add("rce", this.RepeatColEnd);
            }
            if (this.RepeatRowStart != -1)
            {
                ht.Add("rrs", this.RepeatRowStart);
            }
            if (this.RepeatRowEnd != -1)
            {
                ht.Add("rre", this.RepeatRowEnd);
            }
            // Page counts default to 1 and heights to -1, and those defaults are omitted.
            if (this.SmartPrintPagesTall != 1)
            {
                ht.Add("sppt", this.SmartPrintPagesTall);
            }
            if (this.SmartPrintPagesWide != 1)
            {
                ht.Add("sppw", this.SmartPrintPagesWide);
            }
            if (this.HeaderHeight != -1)
            {
                ht.Add("hh", this.HeaderHeight);
            }
            if (this.FooterHeight != -1)
            {
                ht.Add("fh", this.FooterHeight);
            }

            // A default instance with a default margin gives an empty table.
            return ht;
        }

        /// <summary>
        /// Used for serialization of print info on sheet view.
        /// </summary>
        /// <param name="state"></param>
        internal void SetObjectData(Hashtable state)
        {
            // Applies only keys that are present and leaves every other field as it is, so loading
            // into a changed instance keeps its other changes. Values go straight into fields, so
            // the ZoomFactor and Opacity range checks are skipped and page is not recomputed from
            // ps.
            if (state.ContainsKey("h"))
            {
                this.header = (string)state["h"];
            }
            if (state.ContainsKey("f"))
            {
                this.footer = (string)state["f"];
            }
            if (state.ContainsKey("zf"))
            {
                // The unboxing casts need the exact types GetObjectData stores: zf must be a boxed
                // float and the integer keys boxed ints; a boxed double under zf throws
                // InvalidCastException.
                this.zoomFactor = (float)state["zf"];
            }
            if (state.ContainsKey("fpn"))
            {
                this.firstPageNum = (int)state["fpn"];
            }
            if (state.ContainsKey("o"))
            {
                this.orientation = (PrintOrientation)state["o"];
            }
            if (state.ContainsKey("pt"))
            {
                this.type = (PrintType)state["pt"];
            }
            if (state.ContainsKey("po"))
            {
                this.pageOrder = (PrintPageOrder)state["po"];
            }
            if (state.ContainsKey("bfc"))
            {
                this.bestFitCols = (bool)state["bfc"];
            }
            if (state.ContainsKey("bfr"))
            {
                this.bestFitRows = (bool)state["bfr"];
            }
            if (state.ContainsKey("ps"))
            {
                // Unlike the PageStart setter, this leaves the page field unchanged.
                this.pageStart = (int)state["ps"];
            }
            if (state.ContainsKey("pe"))
            {
                this.pageEnd = (int)state["pe"];
            }
            if (state.ContainsKey("cs"))
            {
                this.colStart = (int)state["cs"];
            }
            if (state.ContainsKey("ce"))
            {
                this.colEnd = (int)state["ce"];
            }
            if (state.ContainsKey("rs"))
            {
                this.rowStart = (int)state["rs"];
            }
            if (state.ContainsKey("re"))
            {
                this.rowEnd = (int)state["re"];
            }
            if (state.ContainsKey("sb"))
            {
                this.border = (bool)state["sb"];
            }
            if (state.ContainsKey("sg"))
            {
                this.grid = (bool)state["sg"];
            }
            if (state.ContainsKey("sch"))
            {
                this.colHeaders = (PrintHeader)state["sch"];
            }
            if (state.ContainsKey("scf"))
            {
                this.colFooters = (PrintHeader)state["scf"];
            }
            if (state.ContainsKey("srh"))
            {
                this.rowHeaders = (PrintHeader)state["srh"];
            }
            if (state.ContainsKey("scfe"))
            {
                this.showColumnFooterEachPage = (bool)state["scfe"];
            }
            if (state.ContainsKey("st"))
            {
                this.showTitle = (bool)state["st"];
            }
            if (state.ContainsKey("sut"))
            {
                this.showSubtitle = (bool)state["sut"];
            }
            if (state.ContainsKey("um"))
            {
                this.useMax = (bool)state["um"];
            }
            if (state.ContainsKey("usp"))
            {
                this.useSmartPrint = (bool)state["usp"];
            }
            // The stored collection is used as is; no default rule set is substituted here.
            if (state.ContainsKey("sr"))
            {
                this.rules = (SmartPrintRulesCollection)state["sr"];
            }
            if (state.ContainsKey("m"))
            {
                this.margin = (PrintMargin)state["m"];
            }
            if (state.ContainsKey("oy"))
            {
                this.opacity = (int)state["oy"];
            }
            if (state.ContainsKey("pn"))
            {
                this.notes = (PrintNotes)state["pn"];
            }
            // A new PaperSize is created only for psh; psn and psw are then set on that object,
            // which expects psh to arrive with them as GetObjectData always writes them.
            if (state.ContainsKey("psh"))
            {
                this.paperSz = new PaperSize();
                this.paperSz.Height = (int)state["psh"];
            }
            if (state.ContainsKey("psn"))
            {
                this.paperSz.PaperName = (string)state["psn"];
            }
            if (state.ContainsKey("psw"))
            {
                this.paperSz.Width = (int)state["psw"];
            }
            if (state.ContainsKey("c"))
            {
                this.center = (Centering)state["c"];
            }
            // The arrays from the table are shared with this instance, not copied.
            if (state.ContainsKey("cl"))
            {
                this.colorList = (Color[])state["cl"];
            }
            if (state.ContainsKey("il"))
            {
                this.imgList = (Image[])state["il"];
            }
            if (state.ContainsKey("rcs"))
            {
                this.repeatColStart = (int)state["rcs"];
            }
            if (state.ContainsKey("rce"))
            {
                this.repeatColEnd = (int)state["rce"];
            }
            if (state.ContainsKey("rrs"))
            {
                this.repeatRowStart = (int)state["rrs"];
            }
            if (state.ContainsKey("rre"))
            {
                this.repeatRowEnd = (int)state["rre"];
            }
            if (state.ContainsKey("sppt"))
            {
                this.pagesTall = (int)state["sppt"];
            }
            if (state.ContainsKey("sppw"))
            {
                this.pagesWide = (int)state["sppw"];
            }
            // Values missing from the table keep whatever this instance held, such as the -1
            // defaults.
            if (state.ContainsKey("hh"))
            {
                this.headerHeight = (int)state["hh"];
            }
            if (state.ContainsKey("fh"))
            {
                this.footerHeight = (int)state["fh"];
            }
        }

        #endregion // Serialization
    }
}
