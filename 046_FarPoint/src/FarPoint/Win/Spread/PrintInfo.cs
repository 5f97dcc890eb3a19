/*
 * Holds a sheet's print and PDF-export settings and keeps them in step with that sheet's
 * PageSetup. While sheet is null, properties use private fields. After AttachSheet stores a
 * SpreadWorksheet2, most getters read the PageSetup and setters write both, so the fields become a
 * detached copy that ClearSheet falls back to. ApplyToPageSetup pushes field values onto a
 * worksheet, CopyFrom copies through the setters, and helpers translate paper sizes between the
 * sheet's paper-size enum, PaperKind and System.Drawing PaperSize. Settings persist as versioned
 * binary data through ISerializable and as XML through ISerializeSupport, and constructors and
 * CopyFrom clear the layout state used while printing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents printing information for a RalraNo or sheet.
    /// </summary>
    [Serializable(), TypeConverter(typeof(ExpandableObjectConverter))]
    [FpDescription("SheetView.PrintInfo")]
    public class PrintInfo : ICloneable, ISerializeSupport, ISerializable
    {
        #region Field

        /// <summary>
        /// Sentinel page count. SmartPrintPagesTall and SmartPrintPagesWide turn it into
        /// int.MaxValue when they read it from the attached PageSetup. The parameterless
        /// constructor passes this same value as the first page number, and FirstPageNumber reports
        /// any negative sheet value as 1.
        /// </summary>
        internal const int UnlimitedPages = -4105;
        /// <summary>
        /// Process-wide cache of the default printer's hard margins and of a Letter paper size,
        /// filled lazily by InitializePrinterDefaults. CachedHardMarginX doubles as the "not loaded
        /// yet" flag. The static constructor sets it to float.MinValue, and all three Default*
        /// getters test only this field before deciding to load.
        /// </summary>
        internal static float CachedHardMarginX;
        internal static float CachedHardMarginY;
        /// <summary>
        /// Letter size as listed by the default printer, copied into a new PaperSize by
        /// FindPaperSize. It is null when that printer's paper list has no Letter entry, so
        /// DefaultPaperSize can return null.
        /// </summary>
        internal static System.Drawing.Printing.PaperSize CachedPaperSize;

        /// <summary>
        /// Although marked NonSerialized, this flag is saved by name in GetObjectData and is read
        /// back only when saveVersion is above 8. CopyFrom copies it, and the main constructor sets
        /// it to true.
        /// </summary>
        [NonSerialized()]
        private bool outlineBorderClipped;

        /// <summary>
        /// Not written by GetObjectData or the XML writer, and not copied by CopyFrom. Clones and
        /// reloaded instances therefore always start with the enum's zero value.
        /// </summary>
        [NonSerialized()]
        private System.Drawing.Drawing2D.QualityMode pdfQualityMode;

        /// <summary>
        /// Created on the first read of NoPrinterSetting. It is not copied by CopyFrom and not
        /// written to binary data, and ShouldSerializeNoPrinterSetting treats null as equal to the
        /// default.
        /// </summary>
        [NonSerialized()]
        private NoPrinterPrintInfo noPrinterSetting;

        /// <summary>
        /// Detached copies of the header/footer layout flags and of the six header/footer texts.
        /// With a sheet attached, their properties read the PageSetup (or its FirstPage and
        /// EvenPage sub-setups) and write both there and here.
        /// </summary>
        private bool scaleWithDocHeaderFooter;
        private bool differentFirstPageHeaderFooter;
        private bool oddAndEvenPagesHeaderFooter;
        /// <summary>
        /// The texts exactly as the caller last set them. When a sheet is attached, the getters
        /// rebuild text from the PageSetup through GetHeaderFooterText, so what a property returns
        /// can differ from these fields.
        /// </summary>
        private string firstHeader;
        private string evenHeader;
        private string header;
        private string firstFooter;
        private string evenFooter;
        private string footer;
        private string jobName;
        /// <summary>
        /// Shares the attached sheet with this object: AttachSheet and the Margin setter attach it,
        /// and GetObjectData asks it to capture its values before saving.
        /// </summary>
        private PrintMargin margin;
        private PrintOrientation orientation;
        private PrintPageOrder pageOrder;
        private bool showBorder;
        /// <summary>
        /// Tri-state header settings. Inherit is stored on the PageSetup as a null
        /// PrintColumnHeader or PrintRowHeader, while Show and Hide map to true and false.
        /// </summary>
        private PrintHeader showColumnHeader;
        private PrintHeader showRowHeader;
        /// <summary>
        /// Reachable only through ShowTitle, ShowSubtitle and the XML reader and writer. No
        /// constructor assigns them and GetObjectData does not save them, so they start at the
        /// PrintTitle zero value.
        /// </summary>
        private PrintTitle showTitle;
        private PrintTitle showSubtitle;
        private PrintHeader showColumnFooter;
        /// <summary>
        /// Layout rectangles and counters filled while a job is laid out and printed. Every
        /// constructor and CopyFrom reset most of them to zero or Empty, and none of them is
        /// written to binary or XML data.
        /// </summary>
        internal RectangleF ColumnHeaderBounds;
        internal RectangleF ColumnFooterBounds;
        internal RectangleF RowHeaderBounds;
        internal RectangleF RowFooterBounds;
        internal RectangleF TitleBounds;
        internal RectangleF SubtitleBounds;
        private bool showColor;
        private bool showGrid;
        private bool showShadows;
        private bool useMax;
        /// <summary>
        /// Detached print area, with -1 in any position meaning that bound is unset. Once attached,
        /// ColStart, ColEnd, RowStart and RowEnd read and rebuild the PageSetup's PrintArea
        /// reference instead.
        /// </summary>
        private int colStart;
        private int colEnd;
        private int rowStart;
        private int rowEnd;
        private PrintType printType;
        /// <summary>
        /// One-based page range. Setting PageStart also moves currentPageIndex to pageStart - 1, or
        /// to 0 for values below 1.
        /// </summary>
        private int pageStart;
        private int pageEnd;
        private bool useSmartPrint;
        private int firstPageNumber;
        private bool preview;
        private string printer;
        private bool showPrintDialog;
        private bool bestFitRows;
        private bool bestFitCols;
        private string abortMessage;
        /// <summary>
        /// Zoom stored as a factor, where 1.0 means 100 percent, while the PageSetup keeps an
        /// integer percent. The default value 0 makes PrintingZoomFactor fall back to the sheet
        /// view's zoom.
        /// </summary>
        private float zoomFactor;
        /// <summary>
        /// Snapshot taken by CapturePrintingZoom or the internal setter. Zero means no snapshot,
        /// and PrintingZoomFactor then falls back to other sources.
        /// </summary>
        private float printingZoomFactor;
        /// <summary>
        /// The public constructors, CopyFrom and the setter replace a null collection with the
        /// three default rules: landscape, scale and best-fit columns.
        /// NeedsSmartPrintRulesSerialization compares against that same set.
        /// </summary>
        private SmartPrintRulesCollection smartPrintRules;
        internal RectangleF PrintableBounds;
        internal RectangleF PageBodyBounds;
        internal RectangleF PageMarginBounds;
        internal RectangleF HeaderAreaBounds;
        internal RectangleF FooterAreaBounds;
        internal RectangleF ContentBounds;
        internal RectangleF ColumnTitleBounds;
        internal RectangleF RowTitleBounds;
        internal RectangleF NotesBounds;
        internal int ColumnBreakCount;
        internal int RowBreakCount;
        internal int PageColumnCount;
        internal int PageRowCount;
        internal RectangleF FirstPageBounds;
        internal RectangleF EvenPageBounds;
        internal RectangleF OddPageBounds;
        internal RectangleF ShapeBounds;
        internal RectangleF CornerBounds;
        internal RectangleF ContentAreaBounds;
        internal RectangleF SpanBounds;
        internal RectangleF PaperBounds;
        internal RectangleF SpreadBounds;
        internal RectangleF SheetBounds;
        internal RectangleF HeaderBodyBounds;
        internal RectangleF FooterBodyBounds;
        internal int RowsOnPage;
        internal int ColumnsOnPage;
        internal int TotalColumns;
        internal int TotalRows;
        internal int CurrentRow;
        internal int CurrentColumn;
        /// <summary>
        /// Alpha level from 0 to 255. The Opacity setter ignores anything outside that range, but
        /// the main constructor stores its argument unchecked.
        /// </summary>
        internal int OpacityLevel;
        /// <summary>
        /// Converted to and from the PageSetup comment enum through a byte cast, so both enums must
        /// keep the same numeric values.
        /// </summary>
        internal PrintNotes notesMode;

        /// <summary>
        /// Detached paper size. A 0x0 size whose name parses as a sheet paper-size member is a
        /// marker left by XML loading, which ApplyToPageSetup converts and then clears. The
        /// PaperSize getter also overwrites this field whenever the attached PageSetup holds a
        /// concrete size.
        /// </summary>
        [NonSerialized()]
        internal System.Drawing.Printing.PaperSize CurrentPaperSize;

        /// <summary>
        /// Only stored, copied and serialized. Nothing in this class pushes it to the PageSetup.
        /// </summary>
        [NonSerialized()]
        internal System.Drawing.Printing.PaperSource CurrentPaperSource;

        internal bool PrintObjects;
        /// <summary>
        /// Version written into every binary payload. The deserialization constructor gates keys on
        /// it: 2+ notes and paper, 3+ repeats and centering, 4+ tri-state headers and heights, 5+
        /// column footers, 6+ raw paper kind, 7+ best fit with span, 8+ duplex and copies, 9+
        /// outline clipping, 10+ first/even headers and collation.
        /// </summary>
        private static int saveVersion;
        /// <summary>
        /// Images and colors referenced by the default header and footer texts, passed to the
        /// header parser. The first* and even* arrays play the same role for the first-page and
        /// even-page texts. All six are shared by reference, never duplicated.
        /// </summary>
        internal Image[] images;
        internal Color[] colors;
        internal Image[] firstImages;
        internal Color[] firstColors;
        internal Image[] evenImages;
        internal Color[] evenColors;
        /// <summary>
        /// Detached centering, and fit-to-pages counts defaulting to 1. With a sheet attached, the
        /// properties use the PageSetup's CenterHorizontally, CenterVertically, FitToPagesTall and
        /// FitToPagesWide instead.
        /// </summary>
        private Centering centering;
        private int pagesTall;
        private int pagesWide;

        /// <summary>
        /// Per-job item state that is never persisted; constructors and CopyFrom set it back to
        /// null.
        /// </summary>
        [NonSerialized()]
        internal ItemCollection printSession;

        /// <summary>
        /// Per-job cursor state. currentPageIndex is zero-based and is recomputed from pageStart
        /// wherever pageStart is set. row1, col1, row2, col2, tempRow1 and tempCol1 persist in
        /// binary data but not in XML.
        /// </summary>
        internal int currentCol;
        internal int currentRow;
        internal int row1;
        internal int col1;
        internal int row2;
        internal int col2;
        internal int totalPages;
        internal int currentPageIndex;
        internal int tempCol1;
        internal int tempRow1;
        internal bool useBestFitCols;
        internal float CellWidthScale;
        internal float CellHeightScale;
        internal RangeIndex<GrapeCity.Spreadsheet.Drawing.DrawingObject> drawingObjects;
        internal float HeaderScale;
        internal float FooterScale;
        internal RectangleF ClipBounds;
        internal float HeaderOffset;
        internal float FooterOffset;
        internal float ContentWidth;
        internal float ContentHeight;
        /// <summary>
        /// The main constructor sets these page grid sizes to 0. IsColumnFooterPage reads them, and
        /// when the page order is not OverThenDown it divides by pagesAcross, so pagesAcross must
        /// be non-zero by then.
        /// </summary>
        internal int pagesAcross;
        internal int pagesDown;
        /// <summary>
        /// Header and footer heights, with -1 as the default. They are not pushed to the PageSetup;
        /// they are only stored, copied and serialized.
        /// </summary>
        internal int headerHeightValue;
        internal int footerHeightValue;
        private string pdfFileName;
        /// <summary>
        /// PDF export settings. The file name, flag and both modes persist. pdfStream and
        /// pdfSecurity are only copied by CopyFrom and never saved.
        /// </summary>
        private bool printToPdf;
        private System.IO.Stream pdfStream;
        private PdfWriteMode pdfWriteMode;
        private PdfWriteTo pdfWriteTo;
        private FarPoint.PDF.PdfSecurity pdfSecurity;
        internal int pageCount;
        /// <summary>
        /// The attached worksheet. A non-null value switches most properties to read and write
        /// through its PageSetup, reached by casting to the base Worksheet type. AttachSheet sets
        /// it last, and ClearSheet sets it back to null.
        /// </summary>
        internal SpreadWorksheet2 sheet;
        private bool enhancePreview;
        private bool showPageSetupButton;
        private bool bestFitWithSpan;

        /// <summary>
        /// Field initializers run before any constructor body, so these values remain whenever a
        /// constructor does not assign the field. For example, a binary payload below version 8
        /// keeps Duplex.Default and one copy.
        /// </summary>
        private bool collated = true;
        private bool showColumnFooterEachPage = true;
        private int repeatColStart = -1;
        private int repeatColEnd = -1;
        private int repeatRowStart = -1;
        private int repeatRowEnd = -1;
        private System.Drawing.Printing.Duplex duplex = System.Drawing.Printing.Duplex.Default;
        private short copies = 1;
        /// <summary>
        /// -1 marks "not loaded yet" for the per-printer hard margins. The Printer setter resets
        /// both to -1, so the next read measures the newly named printer.
        /// </summary>
        private float printerHardMarginX = -1f;
        private float printerHardMarginY = -1f;

        #endregion

        /// <summary>
        /// Only primes the sentinel and the save version. No printer is queried until a Default*
        /// property is first read.
        /// </summary>
        static PrintInfo()
        {
            saveVersion = 10;
            CachedHardMarginX = float.MinValue;
        }

        #region Method
        /// <summary>
        /// Reads the hard margins from the default printer's default page settings. With no printer
        /// installed the margins are left untouched, so CachedHardMarginX keeps its sentinel and
        /// the next Default* read runs this again. Any exception sets both margins to 0. The Letter
        /// lookup at the end runs in every case.
        /// </summary>
        private static void InitializePrinterDefaults()
        {
            try
            {
                if (PrinterSettings.InstalledPrinters.Count > 0)
                {
                    var pageSettings = new PrinterSettings().DefaultPageSettings;
                    CachedHardMarginX = pageSettings.HardMarginX;
                    CachedHardMarginY = pageSettings.HardMarginY;
                }
            }
            catch
            {
                // Zero margins on failure also clear the sentinel, so a failing printer query is
                // not retried.
                CachedHardMarginX = CachedHardMarginY = 0.0f;
            }
            // GetSystemPaperSize asks the default printer's paper list for Letter and yields null
            // if that list has no such entry.
            CachedPaperSize = GetSystemPaperSize(GrapeCity.Spreadsheet.Printing.PaperSize.Letter);
        }
        #endregion

        /// <summary>
        /// Lazily loaded shared value. The first read on a machine with an installed printer
        /// triggers the printer query, and later reads return the cached float.
        /// </summary>
        internal static float DefaultHardMarginX
        {
            get
            {
                if (CachedHardMarginX == float.MinValue)
                    InitializePrinterDefaults();
                return CachedHardMarginX;
            }
        }

        /// <summary>
        /// Tests the X field, not Y, because InitializePrinterDefaults sets both margins together.
        /// If no printer was found, Y still holds its static default of 0.
        /// </summary>
        internal static float DefaultHardMarginY
        {
            get
            {
                if (CachedHardMarginX == float.MinValue)
                    InitializePrinterDefaults();
                return CachedHardMarginY;
            }
        }

        /// <summary>
        /// Triggers the same lazy load as the margin getters. It can return null when the default
        /// printer lists no Letter paper.
        /// </summary>
        internal static System.Drawing.Printing.PaperSize DefaultPaperSize
        {
            get
            {
                if (CachedHardMarginX == float.MinValue)
                    InitializePrinterDefaults();
                return CachedPaperSize;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether printed copies are collated.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.Collated")]
        public bool Collated
        {
            // Attached: the PageSetup value wins. The setter writes the field as well, so the
            // detached copy stays current if ClearSheet is called later. Most sheet-backed
            // properties below follow this same read-sheet, write-both pattern.
            get
            {
                if (sheet != null)
                    return ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.Collated;
                return this.collated;
            }
            set
            {
                if (sheet != null)
                    ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.Collated = value;
                this.collated = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the outline border is clipped.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(true)]
        public bool OutlineBorderClipped
        {
            get
            {
                return this.outlineBorderClipped;
            }
            set
            {
                this.outlineBorderClipped = value;
            }
        }

        /// <summary>
        /// Gets or sets the quality mode used when printing to pdf.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(System.Drawing.Drawing2D.QualityMode.Default)]
        public System.Drawing.Drawing2D.QualityMode PdfQualityMode
        {
            get
            {
                return this.pdfQualityMode;
            }
            set
            {
                this.pdfQualityMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the settings used when no printer is installed.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NoPrinterPrintInfo NoPrinterSetting
        {
            // Creates a fresh NoPrinterPrintInfo on demand, so this getter never returns null.
            // Assigning null only makes the next read create a new default instance.
            get
            {
                if (this.noPrinterSetting == null)
                    CreateNoPrinterSetting();
                return this.noPrinterSetting;
            }
            set
            {
                this.noPrinterSetting = value;
            }
        }

        private void CreateNoPrinterSetting()
        {
            this.noPrinterSetting = new NoPrinterPrintInfo();
        }

        #region instance
        /// <summary>
        /// Initalizes a new instance of the PrintInfo class
        /// </summary>
        public PrintInfo() : this((string)null, (string)null, (string)null, new PrintMargin(), PrintOrientation.Auto, PrintPageOrder.Auto, true, PrintHeader.Inherit, PrintHeader.Inherit, true
            , true, true, false, true, PrintHeader.Inherit, true, true, PrintType.All, -1, -1, -1, -1, -1, -1, false, (SmartPrintRulesCollection)null, false, false, false
            , (string)null, PrintInfo.UnlimitedPages, false, (string)null, 0F, 255, PrintNotes.None, (System.Drawing.Printing.PaperSource)null, (System.Drawing.Printing.PaperSize)null, true, (Image[])null, (Color[])null, -1, -1, -1, -1
            , Centering.None, 1, 1, -1, -1, false, string.Empty, null, PdfWriteMode.New, PdfWriteTo.File)
        {
        }

        /// <summary>
        /// Detaches without copying PageSetup values back into the fields. Afterwards every
        /// property reports whatever the fields last held, not what the sheet had, and the margin
        /// stays attached to the old sheet.
        /// </summary>
        internal void ClearSheet()
        {
            this.sheet = null;
        }

        /// <summary>
        /// With justFont true, this object's values are pushed onto a2: page setup (headers and
        /// footers included, since false is passed on), print titles and print area. With false,
        /// only the margin is attached. sheet is assigned at the end, so properties read in between
        /// still refer to any previously attached sheet.
        /// </summary>
        internal void AttachSheet(SpreadWorksheet2 a2, bool justFont = false)
        {
            if (justFont)
            {
                ApplyToPageSetup(a2, false);
                // Print-title columns are set when either repeat bound is not -1, using -1 for
                // both row positions. When both bounds are -1, an existing title range is cleared
                // instead.
                if (this.repeatColStart != -1 || this.repeatColEnd != -1)
                    ((GrapeCity.Spreadsheet.Worksheet)a2).PageSetup.PrintTitleColumns = new GrapeCity.Spreadsheet.Reference(-1, RepeatColStart, -1, RepeatColEnd);
                else if (!((GrapeCity.Spreadsheet.Worksheet)a2).PageSetup.PrintTitleColumns.IsEmpty())
                    ((GrapeCity.Spreadsheet.Worksheet)a2).PageSetup.PrintTitleColumns = GrapeCity.Spreadsheet.Reference.Empty;
                // Print-title rows follow the same rule as the columns, with -1 for both column
                // positions of the reference.
                if (this.repeatRowStart != -1 || this.repeatRowEnd != -1)
                    ((GrapeCity.Spreadsheet.Worksheet)a2).PageSetup.PrintTitleRows = new GrapeCity.Spreadsheet.Reference(RepeatRowStart, -1, RepeatRowEnd, -1);
                else if (!((GrapeCity.Spreadsheet.Worksheet)a2).PageSetup.PrintTitleRows.IsEmpty())
                    ((GrapeCity.Spreadsheet.Worksheet)a2).PageSetup.PrintTitleRows = GrapeCity.Spreadsheet.Reference.Empty;
                // The print area is only ever set here, never cleared. If all four bounds are -1,
                // any PrintArea already on a2 survives.
                if (this.rowStart != -1 || this.colStart != -1 || this.rowEnd != -1 || this.colEnd != -1)
                    ((GrapeCity.Spreadsheet.Worksheet)a2).PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(this.rowStart, this.colStart, this.rowEnd, this.colEnd);
            }
            // The margin receives the same justFont flag, and it attaches even when this object's
            // own values were not pushed.
            if (this.margin != null)
                this.margin.AttachSheet(a2, justFont);
            sheet = a2;
        }

        /// <summary>
        /// Copies settings onto a2.PageSetup. Most values are read from fields, but ShowColor,
        /// ShowColumnHeader, ShowRowHeader, Header, Footer, the header/footer flags, UseSmartPrint,
        /// SmartPrintPagesTall/Wide, Centering and PageOrder go through properties, which read the
        /// attached sheet when there is one. justFont true skips only the six header/footer texts.
        /// </summary>
        internal void ApplyToPageSetup(GrapeCity.Spreadsheet.Worksheet a2, bool justFont = false)
        {
            var ps = a2.PageSetup;
            // Enum conversion goes through byte, so PrintOrientation and the page-setup
            // orientation must share numeric values. The same holds for Order and CellComments at
            // the end of this method.
            ps.Orientation = (GrapeCity.Spreadsheet.Printing.PageOrientation)((byte)this.orientation);
            ps.PrintGridlines = this.showGrid;
            ps.BlackAndWhite = !this.ShowColor;
            // Factor to percent with rounding: 1.25 gives 125 and 0.333 gives 33. The default
            // factor 0 writes a zoom of 0.
            ps.Zoom = (int)Math.Round(this.zoomFactor * 100.00f);
            ps.NumberOfCopies = this.copies;
            ps.Collated = this.collated;
            ps.FirstPageNumber = this.firstPageNumber;
            // With no detached paper size, the sheet's current paper size is left as it is.
            if (CurrentPaperSize != null)
            {
                GrapeCity.Spreadsheet.Printing.PaperSize paperSize;
                // A 0x0 size whose name parses as a sheet paper-size member is the marker created
                // by XML loading from KindGc. It is turned back into the enum value, and the field
                // is cleared so the PaperSize getter reads the sheet from then on.
                if (CurrentPaperSize.Width == 0 && CurrentPaperSize.Height == 0 && Enum.TryParse<GrapeCity.Spreadsheet.Printing.PaperSize>(CurrentPaperSize.PaperName, out paperSize))
                {
                    ps.PaperSize = paperSize;
                    CurrentPaperSize = null;
                }
                else
                {
                    // Any other size is mapped by its PaperKind. Kinds that ConvertPaperSize does
                    // not list come back as the Default paper size.
                    ps.PaperSize = ToSpreadPaperSize(CurrentPaperSize);
                }
            }
            // Inherit becomes null, which leaves header visibility to the sheet's own setting;
            // Show and Hide become true and false.
            if (this.ShowColumnHeader == PrintHeader.Inherit)
                ps.PrintColumnHeader = null;
            else
                ps.PrintColumnHeader = this.showColumnHeader == PrintHeader.Show;
            if (this.ShowRowHeader == PrintHeader.Inherit)
                ps.PrintRowHeader = null;
            else
                ps.PrintRowHeader = this.showRowHeader == PrintHeader.Show;
            if (!justFont)
            {
                // Each non-empty text is parsed into page-setup form with the matching image and
                // color arrays, then stored together with the unparsed text. A null or empty text
                // clears that header or footer slot.
                if (!string.IsNullOrEmpty(this.header))
                {
                    var text = SpreadExcelExporter.ParseHeaderFooterText(this.Header, this, false, this.Images, this.Colors, ps, true);
                    ps.SetHeaderFooter(text, this.header, true);
                }
                else
                {
                    ps.SetHeaderFooter(null, null, true);
                }
                if (!string.IsNullOrEmpty(this.Footer))
                {
                    var text = SpreadExcelExporter.ParseHeaderFooterText(this.Footer, this, false, this.Images, this.Colors, ps, false);
                    ps.SetHeaderFooter(text, this.footer, false);
                }
                else
                {
                    ps.SetHeaderFooter(null, null, false);
                }
                // Even-page texts go to the EvenPage sub-setup and use EvenImages and EvenColors.
                // The cast requires EvenPage to be the concrete PageSetup type.
                var evenPage = (GrapeCity.Spreadsheet.Printing.PageSetup)ps.EvenPage;
                if (!string.IsNullOrEmpty(this.evenHeader))
                {
                    var text = SpreadExcelExporter.ParseHeaderFooterText(this.evenHeader, this, false, this.EvenImages, this.EvenColors, evenPage, true);
                    evenPage.SetHeaderFooter(text, this.evenHeader, true);
                }
                else
                {
                    evenPage.SetHeaderFooter(null, null, true);
                }
                if (!string.IsNullOrEmpty(this.evenFooter))
                {
                    var text = SpreadExcelExporter.ParseHeaderFooterText(this.evenFooter, this, false, this.EvenImages, this.EvenColors, evenPage, false);
                    evenPage.SetHeaderFooter(text, this.evenFooter, false);
                }
                else
                {
                    evenPage.SetHeaderFooter(null, null, false);
                }

                // First-page texts are handled the same way on the FirstPage sub-setup, using
                // FirstImages and FirstColors.
                var firstPage = (GrapeCity.Spreadsheet.Printing.PageSetup)ps.FirstPage;
                if (!string.IsNullOrEmpty(this.firstHeader))
                {
                    var text = SpreadExcelExporter.ParseHeaderFooterText(this.firstHeader, this, false, this.FirstImages, this.FirstColors, firstPage, true);
                    firstPage.SetHeaderFooter(text, this.firstHeader, true);

                }
                else
                {
                    firstPage.SetHeaderFooter(null, null, true);
                }
                if (!string.IsNullOrEmpty(this.firstFooter))
                {
                    var text = SpreadExcelExporter.ParseHeaderFooterText(this.firstFooter, this, false, this.FirstImages, this.FirstColors, firstPage, false);
                    firstPage.SetHeaderFooter(text, this.firstFooter, false);
                }
                else
                {
                    firstPage.SetHeaderFooter(null, null, false);
                }
            }
            // The layout flags, fit-to-pages settings and centering below are pushed whether or
            // not justFont is set.
            ps.OddAndEvenPagesHeaderFooter = OddAndEvenPagesHeaderFooter;
            ps.DifferentFirstPageHeaderFooter = DifferentFirstPageHeaderFooter;
            ps.ScaleWithDocHeaderFooter = ScaleWithDocHeaderFooter;
            // UseSmartPrint is stored on the sheet as the fit-to-pages switch, with the tall and
            // wide page counts beside it.
            ps.FitToPages = UseSmartPrint;
            ps.FitToPagesTall = this.SmartPrintPagesTall;
            ps.FitToPagesWide = this.SmartPrintPagesWide;
            // Each Centering value sets both flags explicitly, so no flag from an earlier setting
            // survives. None clears both flags, and so does any unlisted value.
            if (Centering == Centering.Vertical)
            {
                ps.CenterHorizontally = false;
                ps.CenterVertically = true;
            }
            else if (Centering == Centering.Horizontal)
            {
                ps.CenterVertically = false;
                ps.CenterHorizontally = true;
            }
            else if (Centering == Centering.Both)
            {
                ps.CenterHorizontally = true;
                ps.CenterVertically = true;
            }
            else
            {
                ps.CenterHorizontally = false;
                ps.CenterVertically = false;
            }
            // Page order and comment printing use the same byte-cast conversion as the orientation
            // above.
            a2.PageSetup.Order = (GrapeCity.Spreadsheet.Printing.Order)((byte)this.PageOrder);
            a2.PageSetup.PrintComments = (GrapeCity.Spreadsheet.Printing.CellComments)((byte)this.notesMode);
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes an instance of the <see cref="PrintInfo"/> with another PrintInfosettings object.
        /// </summary>
        /// <param name="pi">PrintInfosettings object.</param>
        public PrintInfo(PrintInfo pi)
        {
            // Runs while sheet is null and all fields still hold their initializer values, so
            // CopyFrom's setters only fill fields and the copy is never attached. Values are read
            // through pi's properties, so an attached pi contributes its sheet's current settings.
            // Margin, rules, arrays and the stream are shared with pi, not duplicated.
            CopyFrom(pi);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="PrintInfo"/> with specified settings.
        /// </summary>
        /// <param name="header">Text to be used for the header.</param>
        /// <param name="footer">Text to be used for the footer.</param>
        /// <param name="jobName">Name of the print job.</param>
        /// <param name="margin">Margins for the print job.</param>
        /// <param name="orientation">Specifies the orientation of a printed page.</param>
        /// <param name="pageOrder">Specifies the order of the data on the printed page.</param>
        /// <param name="border">Specifies if the border should appear.</param>
        /// <param name="colHeaders">Specifies the setting for headers for columns.</param>
        /// <param name="color">Specifies if the sheets should be printed in color.</param>
        /// <param name="grid">Specifies if the sheets should be printed with the sheets' existing gridlines.</param>
        /// <param name="rowHeaders">Specifies the setting for headers for rows.</param>
        /// <param name="showShadows">Specifies if the sheets should print with shadows.</param>
        /// <param name="useMax">Specifies whether to print the entire sheets and ignore the start and end page numbers.</param>
        /// <param name="type">Specifies the type for the range of pages to print.</param>
        /// <param name="colStart">Specifies the starting column for a range of columns to print.</param>
        /// <param name="colEnd">Specifies the ending column for a range of columns to print.</param>
        /// <param name="rowStart">Specifies the starting row for a range of rows to print.</param>
        /// <param name="rowEnd">Specifies the ending row for a range of rows to print.</param>
        /// <param name="pageStart">Specifies the starting page number when printing a range of pages.</param>
        /// <param name="pageEnd">Specifies the ending page number when printing a range of pages.</param>
        /// <param name="useSmartPrint">Specifies whether or not to print the spread according to the specified SmartPrint rules or the spread as constrained to fit on one page.</param>
        /// <param name="rules">Collections of SmartPrint rules.</param>
        /// <param name="bestFitCols">Specifies whether or not to columns should be optimally fit to the printed page.</param>
        /// <param name="bestFitRows">Specifies whether or not to rows should be optimally fit to the printed page.</param>
        /// <param name="preview">Specifies whether or not to preview the print job.</param>
        /// <param name="printer">Specifies the name of the printer.</param>
        /// <param name="firstPageNum">Specifies the page number for the first page.</param>
        /// <param name="showDialog">Specifies whether a print dialog box appears before printing.</param>
        /// <param name="abortMessage">Specifies the message the spread should raise when a print job is abandoned.</param>
        /// <param name="zoomFactor">Specifies a factor for magnifying or reducing the zoom of the print preview.</param>
        /// <param name="opacity">Specifies the opacity for images, shapes, charts, or data drawn on the spread.</param>
        /// <param name="notes">Specifies whether the comments should be printed as notes.</param>
        /// <param name="paperSrc">Specifies the paper source tray for the print job.</param>
        /// <param name="paperSz">Specifies the size of the paper used by the sheets.</param>
        /// <param name="objects">Specifies whether or not client objects should be printed from cell regions.</param>
        /// <param name="imgList">ImageList</param>
        /// <param name="colorList">ColorList</param>
        /// <param name="repeatColStart">SpecifiesRepeated Columns</param>
        /// <param name="repeatColEnd">SpecifiesRepeated Columns</param>
        /// <param name="repeatRowStart">Specifies the starting row for the area.</param>
        /// <param name="repeatRowEnd">Specifies the ending row for the area</param>
        /// <param name="center">Centering</param>
        /// <param name="pagesTall">Specifies the number of pages to print vertically</param>
        /// <param name="pagesWide">Specifies the number of pages to print horizontally</param>
        /// <param name="headerHeight">Specifies the height of the header</param>
        /// <param name="footerHeight">Specifies the height of the footer</param>
        /// <param name="printToPdf">Determine whether or not export to pdf</param>
        /// <param name="pdfFileName">the name of the pdf file</param>
        /// <param name="pdfStream">Notification of stream output</param>
        /// <param name="pdfWriteMode">Desired operation mode as it relates to the existing PDF file contents</param>
        /// <param name="pdfWriteTo">Desired operation mode as it relates to the PDF file contents</param>
        public PrintInfo(string header, string footer, string jobName, PrintMargin margin, FarPoint.Win.Spread.PrintOrientation orientation, FarPoint.Win.Spread.PrintPageOrder pageOrder, bool border, FarPoint.Win.Spread.PrintHeader colHeaders, bool color, bool grid, FarPoint.Win.Spread.PrintHeader rowHeaders, bool showShadows, bool useMax, FarPoint.Win.Spread.PrintType type, int colStart, int colEnd, int rowStart, int rowEnd, int pageStart, int pageEnd, bool useSmartPrint, FarPoint.Win.Spread.SmartPrintRulesCollection rules, bool bestFitCols, bool bestFitRows, bool preview, string printer, int firstPageNum, bool showDialog, string abortMessage, float zoomFactor, int opacity, FarPoint.Win.Spread.PrintNotes notes, System.Drawing.Printing.PaperSource paperSrc, System.Drawing.Printing.PaperSize paperSz, bool objects, System.Drawing.Image[] imgList, System.Drawing.Color[] colorList, int repeatColStart, int repeatColEnd, int repeatRowStart, int repeatRowEnd, FarPoint.Win.Spread.Centering center, int pagesTall, int pagesWide, int headerHeight, int footerHeight, bool printToPdf, string pdfFileName, System.IO.Stream pdfStream, PdfWriteMode pdfWriteMode, PdfWriteTo pdfWriteTo)
            : this(header, footer, jobName, margin, orientation,
            pageOrder, border, colHeaders, FarPoint.Win.Spread.PrintHeader.Inherit, false, false, false, color, grid, rowHeaders, showShadows, useMax, type, colStart, colEnd,
            rowStart, rowEnd, pageStart, pageEnd, useSmartPrint, rules, bestFitCols, bestFitRows, preview, printer, firstPageNum, showDialog, abortMessage, zoomFactor,
            opacity, notes, paperSrc, paperSz, objects, imgList, colorList, repeatColStart, repeatColEnd, repeatRowStart, repeatRowEnd, center, pagesTall, pagesWide, headerHeight, footerHeight, printToPdf, pdfFileName, pdfStream, pdfWriteMode, pdfWriteTo)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="PrintInfo"/> with specified settings.
        /// </summary>
        /// <param name="header">Text to be used for the header.</param>
        /// <param name="footer">Text to be used for the footer.</param>
        /// <param name="jobName">Name of the print job.</param>
        /// <param name="margin">Margins for the print job.</param>
        /// <param name="orientation">Specifies the orientation of a printed page.</param>
        /// <param name="pageOrder">Specifies the order of the data on the printed page.</param>
        /// <param name="border">Specifies if the border should appear.</param>
        /// <param name="colHeaders">Specifies the setting for headers for columns.</param>
        /// <param name="colFooters">Specifies the setting for footers for columns.</param>
        /// <param name="showColFooterEachPage">Specifies whether column footer(s) are shown at the botton of each printed sheet.</param>
        /// <param name="showTitle">Specifies the setting for titles before the sheets are printed.</param>
        /// <param name="showSubtitle">Specifies the setting for subtitles before the sheets are printed.</param>
        /// <param name="color">Specifies if the sheets should be printed in color.</param>
        /// <param name="grid">Specifies if the sheets should be printed with the sheets' existing gridlines.</param>
        /// <param name="rowHeaders">Specifies the setting for headers for rows.</param>
        /// <param name="showShadows">Specifies if the sheets should print with shadows.</param>
        /// <param name="useMax">Specifies whether to print the entire sheets and ignore the start and end page numbers.</param>
        /// <param name="type">Specifies the type for the range of pages to print.</param>
        /// <param name="colStart">Specifies the starting column for a range of columns to print.</param>
        /// <param name="colEnd">Specifies the ending column for a range of columns to print.</param>
        /// <param name="rowStart">Specifies the starting row for a range of rows to print.</param>
        /// <param name="rowEnd">Specifies the ending row for a range of rows to print.</param>
        /// <param name="pageStart">Specifies the starting page number when printing a range of pages.</param>
        /// <param name="pageEnd">Specifies the ending page number when printing a range of pages.</param>
        /// <param name="useSmartPrint">Specifies whether or not to print the spread according to the specified SmartPrint rules or the spread as constrained to fit on one page.</param>
        /// <param name="rules">Collections of SmartPrint rules.</param>
        /// <param name="bestFitCols">Specifies whether or not to columns should be optimally fit to the printed page.</param>
        /// <param name="bestFitRows">Specifies whether or not to rows should be optimally fit to the printed page.</param>
        /// <param name="preview">Specifies whether or not to preview the print job.</param>
        /// <param name="printer">Specifies the name of the printer.</param>
        /// <param name="firstPageNum">Specifies the page number for the first page.</param>
        /// <param name="showDialog">Specifies whether a print dialog box appears before printing.</param>
        /// <param name="abortMessage">Specifies the message the spread should raise when a print job is abandoned.</param>
        /// <param name="zoomFactor">Specifies a factor for magnifying or reducing the zoom of the print preview.</param>
        /// <param name="opacity">Specifies the opacity for images, shapes, charts, or data drawn on the spread.</param>
        /// <param name="notes">Specifies whether the comments should be printed as notes.</param>
        /// <param name="paperSrc">Specifies the paper source tray for the print job.</param>
        /// <param name="paperSz">Specifies the size of the paper used by the sheets.</param>
        /// <param name="objects">Specifies whether or not client objects should be printed from cell regions.</param>
        /// <param name="imgList">ImageList</param>
        /// <param name="colorList">ColorList</param>
        /// <param name="repeatColStart">SpecifiesRepeated Columns</param>
        /// <param name="repeatColEnd">SpecifiesRepeated Columns</param>
        /// <param name="repeatRowStart">Specifies the starting row for the area.</param>
        /// <param name="repeatRowEnd">Specifies the ending row for the area</param>
        /// <param name="center">Centering</param>
        /// <param name="pagesTall">Specifies the number of pages to print vertically</param>
        /// <param name="pagesWide">Specifies the number of pages to print horizontally</param>
        /// <param name="headerHeight">Specifies the height of the header</param>
        /// <param name="footerHeight">Specifies the height of the footer</param>
        /// <param name="printToPdf">Determine whether or not export to pdf</param>
        /// <param name="pdfFileName">the name of the pdf file</param>
        /// <param name="pdfStream">Notification of stream output</param>
        /// <param name="pdfWriteMode">Desired operation mode as it relates to the existing PDF file contents</param>
        /// <param name="pdfWriteTo">Desired operation mode as it relates to the PDF file contents</param>
        public PrintInfo(string header, string footer, string jobName, PrintMargin margin, FarPoint.Win.Spread.PrintOrientation orientation, FarPoint.Win.Spread.PrintPageOrder pageOrder, bool border, FarPoint.Win.Spread.PrintHeader colHeaders, FarPoint.Win.Spread.PrintHeader colFooters, bool showColFooterEachPage, bool showTitle, bool showSubtitle, bool color, bool grid, FarPoint.Win.Spread.PrintHeader rowHeaders, bool showShadows, bool useMax, FarPoint.Win.Spread.PrintType type, int colStart, int colEnd, int rowStart, int rowEnd, int pageStart, int pageEnd, bool useSmartPrint, FarPoint.Win.Spread.SmartPrintRulesCollection rules, bool bestFitCols, bool bestFitRows, bool preview, string printer, int firstPageNum, bool showDialog, string abortMessage, float zoomFactor, int opacity, FarPoint.Win.Spread.PrintNotes notes, System.Drawing.Printing.PaperSource paperSrc, System.Drawing.Printing.PaperSize paperSz, bool objects, System.Drawing.Image[] imgList, System.Drawing.Color[] colorList, int repeatColStart, int repeatColEnd, int repeatRowStart, int repeatRowEnd, FarPoint.Win.Spread.Centering center, int pagesTall, int pagesWide, int headerHeight, int footerHeight, bool printToPdf, string pdfFileName, System.IO.Stream pdfStream, PdfWriteMode pdfWriteMode, PdfWriteTo pdfWriteTo)
        {
            // Arguments are stored straight into fields rather than through setters, so nothing
            // reaches a sheet and the Opacity and ZoomFactor range checks are bypassed. A
            // zoomFactor of 5, for instance, is kept here although the setter would ignore it.
            this.header = header;
            this.footer = footer;
            this.jobName = jobName;
            this.margin = margin;
            this.orientation = orientation;
            this.pageOrder = pageOrder;
            this.showBorder = border;
            this.showColumnHeader = colHeaders;
            this.showColumnFooter = colFooters;
            this.showColumnFooterEachPage = showColFooterEachPage;
            this.showColor = color;
            this.showGrid = grid;
            this.showRowHeader = rowHeaders;
            this.showShadows = showShadows;
            this.useMax = useMax;
            this.colStart = colStart;
            this.colEnd = colEnd;
            this.rowStart = rowStart;
            this.rowEnd = rowEnd;
            this.pageStart = pageStart;
            this.pageEnd = pageEnd;
            this.useSmartPrint = useSmartPrint;
            this.firstPageNumber = firstPageNum;
            this.zoomFactor = zoomFactor;
            this.printer = printer;
            this.preview = preview;
            this.showPrintDialog = showDialog;
            this.printType = type;
            this.bestFitCols = bestFitCols;
            this.bestFitRows = bestFitRows;
            this.abortMessage = abortMessage;
            // A null rules argument gets the three default rules in the order
            // NeedsSmartPrintRulesSerialization checks. An instance built this way does not write
            // its rules to XML unless they change.
            if (rules == null)
            {
                this.smartPrintRules = new FarPoint.Win.Spread.SmartPrintRulesCollection();
                this.smartPrintRules.Add(new LandscapeRule());
                this.smartPrintRules.Add(new ScaleRule());
                this.smartPrintRules.Add(new BestFitColumnRule());
            }
            else
            {
                this.smartPrintRules = rules;
            }
            this.OpacityLevel = opacity;
            this.notesMode = notes;
            this.CurrentPaperSource = paperSrc;
            this.CurrentPaperSize = paperSz;
            this.PrintObjects = objects;
            this.images = imgList;
            this.colors = colorList;
            this.repeatColStart = repeatColStart;
            this.repeatColEnd = repeatColEnd;
            this.repeatRowStart = repeatRowStart;
            this.repeatRowEnd = repeatRowEnd;
            this.centering = center;
            this.pagesTall = pagesTall;
            this.pagesWide = pagesWide;
            this.headerHeightValue = headerHeight;
            this.footerHeightValue = footerHeight;

            //initialization

            this.ColumnHeaderBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            // Clears the layout state so a new instance carries no bounds from earlier printing.
            // new RectangleF(0,0,0,0) and RectangleF.Empty are the same value, so both forms here
            // leave an empty rectangle.
            this.RowFooterBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            this.ShapeBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            this.SpanBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            this.PrintableBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            this.HeaderAreaBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            this.FirstPageBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            this.SheetBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            this.RowsOnPage = 0;
            this.ColumnsOnPage = 0;
            this.CurrentRow = 0;
            this.CurrentColumn = 0;
            this.CornerBounds = this.PaperBounds = this.PageBodyBounds = this.FooterAreaBounds = this.EvenPageBounds = this.HeaderBodyBounds = System.Drawing.RectangleF.Empty;
            this.TotalColumns = 0;
            this.ContentAreaBounds = this.SpreadBounds = this.PageMarginBounds = this.ContentBounds = this.OddPageBounds = this.FooterBodyBounds = System.Drawing.RectangleF.Empty;
            this.TotalRows = 0;
            this.printSession = null;
            // Zero-based page cursor derived from pageStart: -1 gives 0 and 3 gives 2. Only -1 is
            // special-cased here, while the PageStart setter maps every value below 1 to 0.
            this.currentPageIndex = pageStart == -1 ? 0 : pageStart - 1;
            this.useBestFitCols = false;
            this.currentCol = 0;
            this.currentRow = 0;
            this.pagesAcross = 0;
            this.pagesDown = 0;
            this.printToPdf = printToPdf;
            this.pdfFileName = pdfFileName;
            this.pdfStream = pdfStream;
            this.pdfWriteMode = pdfWriteMode;
            this.pdfWriteTo = pdfWriteTo;

            // Both flags start true whatever the arguments are.
            this.outlineBorderClipped = true;

            scaleWithDocHeaderFooter = true;
        }

        /// <summary>
        /// Initializes an instance of the <see cref="PrintInfo"/> and deserializes the data on the specified
        /// <see cref="System.Runtime.Serialization.SerializationInfo"/>.
        /// </summary>
        protected PrintInfo(SerializationInfo info, StreamingContext context)
        {
            // Reads three payload layouts: version 0 with short keys, version 0 without them
            // (which falls back to long names), and versioned long-name payloads whose optional
            // keys are gated by version. A missing saveVersion counts as 0.
            int version = 0;
            bool deserialized = false;

            try
            {
                // GetInt32 throws SerializationException for an absent key, and that is how old
                // payloads without saveVersion are recognised.
                version = info.GetInt32("saveVersion");
            }
            catch (SerializationException)
            {
                version = 0;
            }

            if (version == 0)
            {
                // Short-key attempt. Any missing required key aborts the block and leaves
                // deserialized false, so the long-name reader below runs and overwrites whatever
                // was assigned before the failure.
                try
                {
                    this.abortMessage = info.GetString("ab");
                    this.bestFitCols = info.GetBoolean("aa");
                    this.bestFitRows = info.GetBoolean("z");
                    this.showBorder = info.GetBoolean("g");
                    this.col1 = info.GetInt32("ak");
                    this.col2 = info.GetInt32("am");
                    this.colEnd = info.GetInt32("o");
                    // This layout stores header visibility as a bool, so it becomes Show or Hide;
                    // Inherit cannot come from it.
                    this.showColumnHeader = info.GetBoolean("h") ? FarPoint.Win.Spread.PrintHeader.Show : FarPoint.Win.Spread.PrintHeader.Hide;
                    this.showColor = info.GetBoolean("i");
                    this.colStart = info.GetInt32("n");
                    this.firstPageNumber = info.GetInt32("v");
                    this.footer = info.GetString("b");
                    this.showGrid = info.GetBoolean("j");
                    this.header = info.GetString("a");
                    this.jobName = info.GetString("c");
                    this.margin = (PrintMargin)info.GetValue("d", typeof(PrintMargin));
                    this.orientation = (FarPoint.Win.Spread.PrintOrientation)info.GetValue("e", typeof(FarPoint.Win.Spread.PrintOrientation));
                    this.currentPageIndex = info.GetInt32("an");
                    this.pageEnd = info.GetInt32("t");
                    this.pageStart = info.GetInt32("s");
                    this.pageOrder = (FarPoint.Win.Spread.PrintPageOrder)info.GetValue("f", typeof(FarPoint.Win.Spread.PrintPageOrder));
                    this.preview = info.GetBoolean("w");
                    this.printer = info.GetString("x");
                    this.row1 = info.GetInt32("aj");
                    this.row2 = info.GetInt32("al");
                    this.rowEnd = info.GetInt32("q");
                    this.showRowHeader = info.GetBoolean("k") ? FarPoint.Win.Spread.PrintHeader.Show : FarPoint.Win.Spread.PrintHeader.Hide;
                    this.rowStart = info.GetInt32("p");
                    this.smartPrintRules = (FarPoint.Win.Spread.SmartPrintRulesCollection)info.GetValue("as", typeof(FarPoint.Win.Spread.SmartPrintRulesCollection));
                    this.showShadows = info.GetBoolean("l");
                    this.showPrintDialog = info.GetBoolean("y");
                    this.tempCol1 = info.GetInt32("ao");
                    this.tempRow1 = info.GetInt32("ap");
                    this.printType = (FarPoint.Win.Spread.PrintType)info.GetValue("r", typeof(FarPoint.Win.Spread.PrintType));
                    this.useBestFitCols = info.GetBoolean("aq");
                    this.useMax = info.GetBoolean("m");
                    this.useSmartPrint = info.GetBoolean("u");
                    this.zoomFactor = info.GetSingle("ar");
                    // The later short keys are optional. If any of them is missing, all four fall
                    // back together to no notes, printed objects, full opacity and no paper
                    // source. The paper size is always null in this layout.
                    try
                    {
                        this.notesMode = (FarPoint.Win.Spread.PrintNotes)info.GetValue("ay", typeof(FarPoint.Win.Spread.PrintNotes));
                        this.PrintObjects = info.GetBoolean("a1");
                        this.OpacityLevel = info.GetInt32("ax");
                        this.CurrentPaperSource = (System.Drawing.Printing.PaperSource)info.GetValue("a0", typeof(System.Drawing.Printing.PaperSource));
                        this.CurrentPaperSize = null;
                    }
                    catch (System.Runtime.Serialization.SerializationException)
                    {
                        this.notesMode = FarPoint.Win.Spread.PrintNotes.None;
                        this.PrintObjects = true;
                        this.OpacityLevel = 255;
                        this.CurrentPaperSource = null;
                        this.CurrentPaperSize = null;
                    }
                    deserialized = true;
                }
                catch (System.Runtime.Serialization.SerializationException) { }
            }
            // Long-name layout, used for versioned payloads and as the fallback for short-key
            // payloads that failed above.
            if (!deserialized)
            {

                this.abortMessage = info.GetString("abortMessage");
                this.bestFitCols = info.GetBoolean("bestFitCols");
                this.bestFitRows = info.GetBoolean("bestFitRows");
                this.showBorder = info.GetBoolean("border");
                this.col1 = info.GetInt32("col1");
                this.col2 = info.GetInt32("col2");
                this.colEnd = info.GetInt32("colEnd");
                // From version 4 the header setting is the PrintHeader enum. Earlier payloads hold
                // a bool that SetColumnHeaderVisible maps to Show or Hide; sheet is null here, so
                // only the field changes.
                if (version >= 4)
                {
                    this.showColumnHeader = (FarPoint.Win.Spread.PrintHeader)info.GetValue("colHeaders", typeof(FarPoint.Win.Spread.PrintHeader));
                }
                else
                {
                    this.SetColumnHeaderVisible(info.GetBoolean("colHeaders"));
                }

                // Column footer keys exist only above version 4. Older payloads leave
                // showColumnFooter at its zero value and showColumnFooterEachPage at its
                // initializer, true.
                if (version > 4)
                {
                    this.showColumnFooter = (FarPoint.Win.Spread.PrintHeader)info.GetValue("colFooters", typeof(FarPoint.Win.Spread.PrintHeader));
                    this.showColumnFooterEachPage = (bool)info.GetValue("showColumnFooterEachPage", typeof(bool));
                }
                this.showColor = info.GetBoolean("color");
                this.colStart = info.GetInt32("colStart");
                this.firstPageNumber = info.GetInt32("firstPageNum");
                this.footer = info.GetString("footer");
                this.showGrid = info.GetBoolean("grid");
                this.header = info.GetString("header");
                this.jobName = info.GetString("jobName");
                this.margin = (PrintMargin)info.GetValue("margin", typeof(PrintMargin));
                this.orientation = (FarPoint.Win.Spread.PrintOrientation)info.GetValue("orientation", typeof(FarPoint.Win.Spread.PrintOrientation));
                this.currentPageIndex = info.GetInt32("page");
                this.pageStart = info.GetInt32("pageStart");
                this.pageEnd = info.GetInt32("pageEnd");
                this.pageOrder = (FarPoint.Win.Spread.PrintPageOrder)info.GetValue("pageOrder", typeof(FarPoint.Win.Spread.PrintPageOrder));
                this.preview = info.GetBoolean("preview");
                this.printer = info.GetString("printer");
                this.row1 = info.GetInt32("row1");
                this.row2 = info.GetInt32("row2");
                this.rowEnd = info.GetInt32("rowEnd");
                if (version >= 4)
                {
                    this.showRowHeader = (FarPoint.Win.Spread.PrintHeader)info.GetValue("rowHeaders", typeof(FarPoint.Win.Spread.PrintHeader));
                }
                else
                {
                    this.SetRowHeaderVisible(info.GetBoolean("rowHeaders"));
                }
                this.rowStart = info.GetInt32("rowStart");
                this.smartPrintRules = (FarPoint.Win.Spread.SmartPrintRulesCollection)info.GetValue("rules", typeof(FarPoint.Win.Spread.SmartPrintRulesCollection));
                this.showShadows = info.GetBoolean("shadows");
                this.showPrintDialog = info.GetBoolean("showDialog");
                this.tempCol1 = info.GetInt32("tempcol1");
                this.tempRow1 = info.GetInt32("temprow1");
                this.printType = (FarPoint.Win.Spread.PrintType)info.GetValue("type", typeof(FarPoint.Win.Spread.PrintType));
                this.useBestFitCols = info.GetBoolean("useBestFitCols");
                this.useMax = info.GetBoolean("useMax");
                this.useSmartPrint = info.GetBoolean("useSmartPrint");
                this.zoomFactor = info.GetSingle("zoomFactor");
                // Notes, objects, opacity and paper data exist from version 2. Older payloads get
                // the same defaults as the short-key layout.
                if (version >= 2)
                {
                    this.notesMode = (FarPoint.Win.Spread.PrintNotes)info.GetValue("notes", typeof(FarPoint.Win.Spread.PrintNotes));
                    this.PrintObjects = info.GetBoolean("objects");
                    this.OpacityLevel = info.GetInt32("opacity");
                    this.CurrentPaperSource = (System.Drawing.Printing.PaperSource)info.GetValue("paperSrc", typeof(System.Drawing.Printing.PaperSource));
                    try
                    {
                        // A null name means no size was saved, because GetObjectData writes only a
                        // null paperSizeName when there is no size.
                        string paperName = info.GetString("paperSizeName");
                        if (paperName != null)
                        {
                            // Rebuilt from name, width and height. From version 6 the raw kind is
                            // restored too when it is 0 or more.
                            this.CurrentPaperSize = new System.Drawing.Printing.PaperSize(paperName, info.GetInt32("paperSizeWidth"), (int)info.GetInt32("paperSizeHeight"));
                            if (version >= 6)
                            {
                                int rawKind = info.GetInt32("paperSizeRawKind");
                                if (rawKind > -1)
                                {
                                    this.CurrentPaperSize.RawKind = rawKind;
                                }

                            }
                        }
                        else
                            this.CurrentPaperSize = null;
                    }
                    catch (System.Runtime.Serialization.SerializationException)
                    {
                        // A missing width, height or raw kind drops the whole paper size rather
                        // than leaving it half built.
                        this.CurrentPaperSize = null;
                    }
                }
                else
                {
                    this.notesMode = FarPoint.Win.Spread.PrintNotes.None;
                    this.PrintObjects = true;
                    this.OpacityLevel = 255;
                    this.CurrentPaperSource = null;
                    this.CurrentPaperSize = null;
                }
                // Version 3 added the header image and color arrays, the repeat ranges, centering
                // and the smart-print page counts.
                if (version >= 3)
                {
                    this.images = (System.Drawing.Image[])info.GetValue("imgList", typeof(System.Drawing.Image[]));
                    this.colors = (System.Drawing.Color[])info.GetValue("colorList", typeof(System.Drawing.Color[]));
                    this.repeatColStart = info.GetInt32("repeatColStart");
                    this.repeatColEnd = info.GetInt32("repeatColEnd");
                    this.repeatRowStart = info.GetInt32("repeatRowStart");
                    this.repeatRowEnd = info.GetInt32("repeatRowEnd");
                    this.centering = (FarPoint.Win.Spread.Centering)info.GetValue("center", typeof(FarPoint.Win.Spread.Centering));
                    this.pagesTall = info.GetInt32("pagesTall");
                    this.pagesWide = info.GetInt32("pagesWide");
                }

                if (version >= 4)
                {

                    // Header and footer heights exist from version 4. Older payloads keep the
                    // field default 0, not the -1 the public constructors use.
                    this.headerHeightValue = info.GetInt32("headerHeight");
                    this.footerHeightValue = info.GetInt32("footerHeight");
                }

                if (version >= 7)
                {
                    // Version 7 added best fit with span; older payloads leave it false.
                    bestFitWithSpan = info.GetBoolean("bestFitWithSpan");
                }
            }
            // Applies to every layout, but version-0 payloads never pass it. Duplex, copies and
            // both preview flags then keep their initializers: Default, 1, false and false.
            if (version >= 8)
            {
                this.duplex = (System.Drawing.Printing.Duplex)info.GetValue("Duplex", typeof(System.Drawing.Printing.Duplex));
                this.copies = info.GetInt16("Copies");
                this.enhancePreview = info.GetBoolean("EnhancePreview");
                this.showPageSetupButton = info.GetBoolean("ShowPageSetupButton");
            }

            //Initialization
            this.ColumnHeaderBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            this.RowFooterBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            this.ShapeBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            this.SpanBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            this.PrintableBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            this.HeaderAreaBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            this.FirstPageBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            this.SheetBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            this.RowsOnPage = 0;
            this.ColumnsOnPage = 0;
            this.CurrentRow = 0;
            this.CurrentColumn = 0;
            this.CornerBounds = this.PaperBounds = this.PageBodyBounds = this.FooterAreaBounds = this.EvenPageBounds = this.HeaderBodyBounds = System.Drawing.RectangleF.Empty;
            this.TotalColumns = 0;
            this.ContentAreaBounds = this.SpreadBounds = this.PageMarginBounds = this.ContentBounds = this.OddPageBounds = this.FooterBodyBounds = System.Drawing.RectangleF.Empty;
            this.TotalRows = 0;
            this.printSession = null;
            // Recomputed from pageStart. This overrides the currentPageIndex value read from the
            // payload earlier.
            this.currentPageIndex = this.pageStart == -1 ? 0 : this.pageStart - 1;

            // PDF keys are tried regardless of version. If any is missing, all four take their
            // defaults. The PDF stream and security settings are never restored.
            try
            {
                this.printToPdf = info.GetBoolean("printToPdf");
                this.pdfWriteMode = (FarPoint.Win.Spread.PdfWriteMode)info.GetInt32("pdfWriteMode");
                this.pdfWriteTo = (FarPoint.Win.Spread.PdfWriteTo)info.GetInt32("pdfWriteTo");
                this.pdfFileName = info.GetString("pdfFileName");
            }
            catch (SerializationException)
            {
                this.pdfFileName = string.Empty;
                this.printToPdf = false;
                this.pdfWriteMode = FarPoint.Win.Spread.PdfWriteMode.New;
                this.pdfWriteTo = FarPoint.Win.Spread.PdfWriteTo.File;
            }
            // Payloads of version 8 or older leave outlineBorderClipped at the field default
            // false, not at the true set by the other constructors.
            if (version > 8)
            {
                this.outlineBorderClipped = info.GetBoolean("outlineBorderClipped");
            }

            // Version 10 keys. Older payloads leave the first and even texts, images and colors
            // null, the two layout flags false and scaleWithDocHeaderFooter false.
            if (version > 9)
            {
                this.collated = info.GetBoolean("Collated");
                this.firstImages = (Image[])info.GetValue("firstImgList", typeof(Image[]));
                this.evenImages = (Image[])info.GetValue("evenImgList", typeof(Image[]));
                this.firstColors = (Color[])info.GetValue("firstColorList", typeof(Color[]));
                this.evenColors = (Color[])info.GetValue("evenColorList", typeof(Color[]));
                this.firstFooter = info.GetString("firstFooter");
                this.evenFooter = info.GetString("evenFooter");
                this.firstHeader = info.GetString("firstHeader");
                this.evenHeader = info.GetString("evenHeader");
                this.oddAndEvenPagesHeaderFooter = info.GetBoolean("oddAndEvenPagesHeaderFooter");
                this.differentFirstPageHeaderFooter = info.GetBoolean("differentFirstPageHeaderFooter");
                this.scaleWithDocHeaderFooter = info.GetBoolean("scaleWithDocHeaderFooter");
            }
        }

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize this object.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes only the long-name layout, always with the current saveVersion, so the
            // short-key branch exists only for reading. Most values are read through properties,
            // so an attached instance saves its sheet's current settings.
            info.AddValue("saveVersion", saveVersion);
            info.AddValue("abortMessage", this.AbortMessage);
            info.AddValue("bestFitCols", this.BestFitCols);
            info.AddValue("bestFitRows", this.BestFitRows);
            info.AddValue("bestFitWithSpan", this.BestFitWithSpan);
            info.AddValue("border", this.ShowBorder);
            info.AddValue("col1", this.col1);
            info.AddValue("col2", this.col2);
            info.AddValue("colEnd", this.ColEnd);
            info.AddValue("colHeaders", this.ShowColumnHeader);
            info.AddValue("colFooters", this.ShowColumnFooter);
            info.AddValue("showColumnFooterEachPage", this.ShowColumnFooterEachPage);
            info.AddValue("color", this.ShowColor);
            info.AddValue("colStart", this.ColStart);
            info.AddValue("firstPageNum", this.FirstPageNumber);
            info.AddValue("scaleWithDocHeaderFooter", this.ScaleWithDocHeaderFooter);
            info.AddValue("oddAndEvenPagesHeaderFooter", this.OddAndEvenPagesHeaderFooter);
            info.AddValue("differentFirstPageHeaderFooter", this.DifferentFirstPageHeaderFooter);
            info.AddValue("firstFooter", this.FirstFooter);
            info.AddValue("evenFooter", this.EvenFooter);
            info.AddValue("footer", this.Footer);
            info.AddValue("grid", this.ShowGrid);
            info.AddValue("firstHeader", this.FirstHeader);
            info.AddValue("evenHeader", this.EvenHeader);
            info.AddValue("header", this.Header);
            info.AddValue("jobName", this.JobName);
            // The margin is asked to capture its values before it is added, so the saved
            // PrintMargin carries them.
            if (this.Margin != null)
                this.Margin.CaptureMargins();
            info.AddValue("margin", this.Margin);
            info.AddValue("orientation", this.Orientation);
            info.AddValue("page", this.currentPageIndex);
            info.AddValue("pageStart", this.PageStart);
            info.AddValue("pageEnd", this.PageEnd);
            info.AddValue("pageOrder", this.PageOrder);
            info.AddValue("preview", this.Preview);
            info.AddValue("printer", this.Printer);
            info.AddValue("row1", this.row1);
            info.AddValue("row2", this.row2);
            info.AddValue("rowEnd", this.RowEnd);
            info.AddValue("rowHeaders", this.ShowRowHeader);
            info.AddValue("rowStart", this.RowStart);
            info.AddValue("rules", this.smartPrintRules);
            info.AddValue("shadows", this.ShowShadows);
            info.AddValue("showDialog", this.ShowPrintDialog);
            info.AddValue("tempcol1", this.tempCol1);
            info.AddValue("temprow1", this.tempRow1);
            info.AddValue("type", this.printType);
            info.AddValue("Duplex", this.Duplex);
            info.AddValue("Copies", this.copies);
            info.AddValue("EnhancePreview", this.EnhancePreview);
            info.AddValue("ShowPageSetupButton", this.ShowPageSetupButton);
            info.AddValue("useBestFitCols", this.useBestFitCols);
            info.AddValue("useMax", this.UseMax);
            info.AddValue("useSmartPrint", this.UseSmartPrint);
            info.AddValue("zoomFactor", this.ZoomFactor);
            info.AddValue("notes", this.PrintNotes);
            info.AddValue("objects", this.PrintObjects);
            info.AddValue("opacity", this.Opacity);
            info.AddValue("paperSrc", this.PaperSource);
            // Reading PaperSize can refresh CurrentPaperSize from the attached sheet as a side
            // effect. A null size writes only a null name, and the reader treats that as "no
            // size".
            System.Drawing.Printing.PaperSize paper = this.PaperSize;
            if (paper != null)
            {
                info.AddValue("paperSizeName", paper.PaperName);
                info.AddValue("paperSizeWidth", paper.Width);
                info.AddValue("paperSizeHeight", paper.Height);
                info.AddValue("paperSizeRawKind", paper.RawKind);
            }
            else
            {
                info.AddValue("paperSizeName", (object)null);
            }
            // The image and color arrays are saved as whole arrays, and the reader restores them
            // only from version 10 (first and even) or version 3 (the default pair).
            info.AddValue("firstImgList", this.firstImages);
            info.AddValue("evenImgList", this.evenImages);
            info.AddValue("imgList", this.images);
            info.AddValue("firstColorList", this.firstColors);
            info.AddValue("evenColorList", this.evenColors);
            info.AddValue("colorList", this.colors);
            info.AddValue("repeatColStart", this.RepeatColStart);
            info.AddValue("repeatColEnd", this.RepeatColEnd);
            info.AddValue("repeatRowStart", this.RepeatRowStart);
            info.AddValue("repeatRowEnd", this.RepeatRowEnd);
            info.AddValue("center", this.Centering);
            info.AddValue("pagesTall", this.SmartPrintPagesTall);
            info.AddValue("pagesWide", this.SmartPrintPagesWide);
            info.AddValue("headerHeight", this.HeaderHeight);
            info.AddValue("footerHeight", this.FooterHeight);
            info.AddValue("pdfFileName", this.pdfFileName);
            info.AddValue("printToPdf", this.printToPdf);
            info.AddValue("pdfWriteMode", (int)this.pdfWriteMode);
            info.AddValue("pdfWriteTo", (int)this.pdfWriteTo);
            info.AddValue("outlineBorderClipped", this.OutlineBorderClipped);
            info.AddValue("Collated", this.Collated);
        }
        #endregion

        #region ICloneable Members

        /// <Summary>Creates a new object that is a copy of the current instance.</Summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public virtual object Clone()
        {
            // The result is detached and shares its reference-type members with this instance; see
            // the copy constructor.
            return new PrintInfo(this);
        }

        /// <summary>
        /// Puts every setting back to its default, as a sheet reset while loading needs it. The
        /// defaults go through CopyFrom, so an attached sheet's page setup is reset too.
        /// </summary>
        internal void ResetPrintInfo()
        {
            // The throwaway default instance carries a new PrintMargin. When a sheet is attached,
            // the Margin setter detaches the current margin and attaches that new one.
            this.CopyFrom(new PrintInfo());
        }

        /// <Summary>Copies the specified <see cref="FarPoint.Win.Spread.PrintInfo"/>.</Summary>
        /// <param name="o">The source Object to copy.</param>
        public virtual void CopyFrom(Object o)
        {
            // Anything that is not a PrintInfo, including null, is ignored silently. Most values
            // go through this object's setters and so reach an attached sheet. The header/footer
            // flags, useSmartPrint, printType, copies, abortMessage, rules, arrays and PDF fields
            // are assigned directly and change only the detached copy.
            if (o is FarPoint.Win.Spread.PrintInfo)
            {
                FarPoint.Win.Spread.PrintInfo tempPrintInfo = (FarPoint.Win.Spread.PrintInfo)o;
                this.PdfSecurity = tempPrintInfo.PdfSecurity;
                this.oddAndEvenPagesHeaderFooter = tempPrintInfo.OddAndEvenPagesHeaderFooter;
                this.differentFirstPageHeaderFooter = tempPrintInfo.DifferentFirstPageHeaderFooter;
                this.scaleWithDocHeaderFooter = tempPrintInfo.ScaleWithDocHeaderFooter;
                this.FirstHeader = tempPrintInfo.FirstHeader;
                this.EvenHeader = tempPrintInfo.EvenHeader;
                this.Header = tempPrintInfo.Header;
                this.FirstFooter = tempPrintInfo.FirstFooter;
                this.EvenFooter = tempPrintInfo.EvenFooter;
                this.Footer = tempPrintInfo.Footer;
                this.JobName = tempPrintInfo.jobName;
                // The source's margin instance ends up shared by both objects. With a sheet
                // attached, the setter detaches the old margin and attaches this one, pushing its
                // values.
                this.Margin = tempPrintInfo.Margin;
                this.Orientation = tempPrintInfo.Orientation;
                this.PageOrder = tempPrintInfo.PageOrder;
                this.ShowBorder = tempPrintInfo.ShowBorder;
                this.ShowColumnHeader = tempPrintInfo.ShowColumnHeader;
                this.ShowColumnFooter = tempPrintInfo.ShowColumnFooter;
                this.ShowColumnFooterEachPage = tempPrintInfo.ShowColumnFooterEachPage;
                this.ShowColor = tempPrintInfo.ShowColor;
                this.ShowGrid = tempPrintInfo.ShowGrid;
                this.ShowRowHeader = tempPrintInfo.ShowRowHeader;
                this.ShowShadows = tempPrintInfo.ShowShadows;
                this.UseMax = tempPrintInfo.UseMax;
                this.ColStart = tempPrintInfo.ColStart;
                this.ColEnd = tempPrintInfo.ColEnd;
                this.RowStart = tempPrintInfo.RowStart;
                this.RowEnd = tempPrintInfo.RowEnd;
                // The PageStart setter already adjusts currentPageIndex; it is recomputed once
                // more further down from the source's field.
                this.PageStart = tempPrintInfo.PageStart;
                this.PageEnd = tempPrintInfo.PageEnd;
                this.useSmartPrint = tempPrintInfo.UseSmartPrint;
                this.FirstPageNumber = tempPrintInfo.FirstPageNumber;
                this.ZoomFactor = tempPrintInfo.ZoomFactor;
                this.Printer = tempPrintInfo.Printer;
                this.Preview = tempPrintInfo.Preview;
                this.ShowPrintDialog = tempPrintInfo.ShowPrintDialog;
                this.printType = tempPrintInfo.printType;
                this.BestFitCols = tempPrintInfo.BestFitCols;
                this.BestFitRows = tempPrintInfo.BestFitRows;
                this.Duplex = tempPrintInfo.Duplex;
                this.copies = tempPrintInfo.Copies;
                this.EnhancePreview = tempPrintInfo.enhancePreview;
                this.ShowPageSetupButton = tempPrintInfo.ShowPageSetupButton;
                this.BestFitWithSpan = tempPrintInfo.BestFitWithSpan;

                this.abortMessage = tempPrintInfo.abortMessage;
                // A null source rule set is replaced by the three defaults, so this object never
                // ends up with null rules.
                if (tempPrintInfo.smartPrintRules == null)
                {
                    this.smartPrintRules = new FarPoint.Win.Spread.SmartPrintRulesCollection();
                    this.smartPrintRules.Add(new LandscapeRule());
                    this.smartPrintRules.Add(new ScaleRule());
                    this.smartPrintRules.Add(new BestFitColumnRule());
                }
                else
                {
                    this.smartPrintRules = tempPrintInfo.smartPrintRules;
                }
                this.Opacity = tempPrintInfo.Opacity;
                this.PrintNotes = tempPrintInfo.PrintNotes;
                this.PaperSource = tempPrintInfo.PaperSource;
                this.PaperSize = tempPrintInfo.PaperSize;
                this.PrintObjects = tempPrintInfo.PrintObjects;
                this.images = tempPrintInfo.Images;
                this.colors = tempPrintInfo.Colors;
                this.firstColors = tempPrintInfo.firstColors;
                this.firstImages = tempPrintInfo.firstImages;
                this.evenColors = tempPrintInfo.evenColors;
                this.evenImages = tempPrintInfo.evenImages;
                this.RepeatColStart = tempPrintInfo.RepeatColStart;
                this.RepeatColEnd = tempPrintInfo.RepeatColEnd;
                this.RepeatRowStart = tempPrintInfo.RepeatRowStart;
                this.RepeatRowEnd = tempPrintInfo.RepeatRowEnd;
                this.Centering = tempPrintInfo.Centering;
                this.SmartPrintPagesTall = tempPrintInfo.SmartPrintPagesTall;
                this.SmartPrintPagesWide = tempPrintInfo.SmartPrintPagesWide;
                this.HeaderHeight = tempPrintInfo.HeaderHeight;
                this.FooterHeight = tempPrintInfo.FooterHeight;

                // Layout state is cleared rather than copied, so the copy starts a fresh layout
                // even if the source was mid-job.
                this.ColumnHeaderBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
                this.RowFooterBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
                this.ShapeBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
                this.SpanBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
                this.PrintableBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
                this.HeaderAreaBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
                this.FirstPageBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
                this.SheetBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
                this.RowsOnPage = 0;
                this.ColumnsOnPage = 0;
                this.CornerBounds = this.PaperBounds = this.PageBodyBounds = this.FooterAreaBounds = this.EvenPageBounds = this.HeaderBodyBounds = System.Drawing.RectangleF.Empty;
                this.ContentAreaBounds = this.SpreadBounds = this.PageMarginBounds = this.ContentBounds = this.OddPageBounds = this.FooterBodyBounds = System.Drawing.RectangleF.Empty;
                this.TotalColumns = this.TotalRows = 0;
                this.CurrentRow = 0;
                this.CurrentColumn = 0;
                this.printSession = null;
                // Uses the source's raw pageStart: -1 gives 0 and 3 gives 2.
                this.currentPageIndex = tempPrintInfo.pageStart == -1 ? 0 : tempPrintInfo.pageStart - 1;
                this.useBestFitCols = false;
                this.pdfFileName = tempPrintInfo.pdfFileName;
                this.printToPdf = tempPrintInfo.printToPdf;
                this.pdfStream = tempPrintInfo.pdfStream;
                this.pdfWriteMode = tempPrintInfo.pdfWriteMode;
                this.pdfWriteTo = tempPrintInfo.pdfWriteTo;
                this.pdfSecurity = tempPrintInfo.pdfSecurity;
                this.outlineBorderClipped = tempPrintInfo.outlineBorderClipped;
                // Collated is copied last, through its setter, so an attached sheet's page setup
                // receives it as well.
                this.Collated = tempPrintInfo.Collated;
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the collection of SmartPrint rules.
        /// </summary>
        [FpDescription("PrintInfo.SmartPrintRules")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public SmartPrintRulesCollection SmartPrintRules
        {
            // Returns the live collection, so changes made through it affect this object directly.
            get
            {
                return this.smartPrintRules;
            }
            set
            {
                // Assigning null installs a fresh default set of three rules instead of storing
                // null.
                if (value == null)
                {
                    this.smartPrintRules = new FarPoint.Win.Spread.SmartPrintRulesCollection();
                    this.smartPrintRules.Add(new LandscapeRule());
                    this.smartPrintRules.Add(new ScaleRule());
                    this.smartPrintRules.Add(new BestFitColumnRule());
                    return;
                }
                this.smartPrintRules = value;
            }
        }

        /// <summary>
        /// With a sheet whose PageSetup holds a size other than Default, that size is saved unless
        /// it is Unknown. With no sheet, or a sheet at Default, the answer depends on whether a
        /// detached size is held.
        /// </summary>
        internal bool ShouldSerializePaperSize()
        {
            if (sheet != null && ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PaperSize != GrapeCity.Spreadsheet.Printing.PaperSize.Default)
            {
                return ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PaperSize != GrapeCity.Spreadsheet.Printing.PaperSize.Unknown;
            }
            return this.CurrentPaperSize != null;
        }

        /// <summary>
        /// Returns true if the SmartPrintRules property should be serialized.
        /// </summary>
        protected bool ShouldSerializeSmartPrintRules()
        {
            // Designer hook that delegates to the internal check, which the XML writer also uses.
            return NeedsSmartPrintRulesSerialization();
        }

        /// <summary>
        /// Rules are saved only when they differ from the default set: exactly three rules
        /// (landscape, scale 1.0 down to 0.6 in steps of 0.1, best-fit columns), each with
        /// ResetOption None. The float comparisons are exact.
        /// </summary>
        internal bool NeedsSmartPrintRulesSerialization()
        {
            // Requires smartPrintRules to be non-null. The count check comes first, so indexes 0
            // to 2 are valid below. For example, changing only the scale interval to 0.05 makes d
            // true.
            bool d = false;
            if (this.smartPrintRules.Count != 3) { d = true; }
            else
            {
                if (!(this.smartPrintRules[0] is FarPoint.Win.Spread.LandscapeRule) || this.smartPrintRules[0].ResetOption != FarPoint.Win.Spread.ResetOption.None)
                {
                    d = true;
                }
                if (!(this.smartPrintRules[1] is FarPoint.Win.Spread.ScaleRule) || this.smartPrintRules[1].ResetOption != FarPoint.Win.Spread.ResetOption.None || ((FarPoint.Win.Spread.ScaleRule)this.smartPrintRules[1]).StartFactor != 1.0f || ((FarPoint.Win.Spread.ScaleRule)this.smartPrintRules[1]).EndFactor != 0.6f || ((FarPoint.Win.Spread.ScaleRule)this.smartPrintRules[1]).Interval != 0.1f)
                {
                    d = true;
                }
                if (!(this.smartPrintRules[2] is FarPoint.Win.Spread.BestFitColumnRule) || this.smartPrintRules[2].ResetOption != FarPoint.Win.Spread.ResetOption.None)
                {
                    d = true;
                }
            }
            return d;
        }

        #region Sets Worksheet Header and Footer

        /// <summary>
        /// Internal flag with the usual read-sheet, write-both behavior. The main constructor sets
        /// the detached copy to true.
        /// </summary>
        internal bool ScaleWithDocHeaderFooter
        {
            get
            {
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    return ps.ScaleWithDocHeaderFooter;
                }
                return scaleWithDocHeaderFooter;
            }
            set
            {
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    ps.ScaleWithDocHeaderFooter = value;
                }
                scaleWithDocHeaderFooter = value;
            }
        }

        /// <summary>
        /// Prefers the text stored with the page setup. Only when that is empty does it rebuild a
        /// code string from the left, center and right sections and convert it. Example: left "A"
        /// and right "B" give "&amp;LA&amp;RB" before conversion.
        /// </summary>
        internal string GetHeaderFooterText(GrapeCity.Spreadsheet.Printing.IPageSetup ips, bool header)
        {
            var text = ((GrapeCity.Spreadsheet.Printing.PageSetup)ips).GetHeaderFooter(header, true);
            if (!string.IsNullOrEmpty(text))
            {
                return text;
            }
            // Sections are emitted in L, C, R order, and empty ones are skipped entirely, marker
            // included.
            var wk = new StringBuilder();
            AppendSection(wk, header ? ips.LeftHeader : ips.LeftFooter, "&L");
            AppendSection(wk, header ? ips.CenterHeader : ips.CenterFooter, "&C");
            AppendSection(wk, header ? ips.RightHeader : ips.RightFooter, "&R");
            var colors1 = new List<Color>();
            var images1 = new List<Image>();
            // The color and image lists filled by the conversion are new and are discarded; only
            // the converted text is returned.
            text = SpreadExcelExporter.ConvertHeaderFooterCodes(wk.ToString(), ips, header, colors1, images1, false);
            return text;
        }

        /// <summary>
        /// Gets or sets the text to be used for the header on the first page.
        /// </summary>
        [DefaultValue((string)null)]
        [FpDescription("PrintInfo.FirstHeader")]
        public string FirstHeader
        {
            get
            {
                // Attached: the text is read back from the FirstPage sub-setup, so the firstHeader
                // field is ignored.
                if (sheet != null)
                {
                    var ps = (GrapeCity.Spreadsheet.Printing.PageSetup)((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.FirstPage;
                    return this.GetHeaderFooterText(ps, true);
                }
                return firstHeader;
            }
            set
            {
                // Parsed with the current FirstImages and FirstColors, so assign those arrays
                // before the text when the text refers to them.
                if (sheet != null)
                {
                    var ps = (GrapeCity.Spreadsheet.Printing.PageSetup)((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.FirstPage;
                    var text = SpreadExcelExporter.ParseHeaderFooterText(value, this, false, FirstImages, FirstColors, ps, true);
                    ps.SetHeaderFooter(text, value, true);
                }
                firstHeader = value;
            }
        }

        /// <summary>
        /// Gets or sets the text to be used for the header on the even pages.
        /// </summary>
        [DefaultValue((string)null)]
        [FpDescription("PrintInfo.EvenHeader")]
        public string EvenHeader
        {
            get
            {
                // Attached: read back from the EvenPage sub-setup through GetHeaderFooterText.
                if (sheet != null)
                {
                    var ps = (GrapeCity.Spreadsheet.Printing.PageSetup)((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.EvenPage;
                    return this.GetHeaderFooterText(ps, true);
                }
                return evenHeader;
            }
            set
            {
                // Parsed with EvenImages and EvenColors, then stored on the EvenPage sub-setup
                // next to the raw text.
                if (sheet != null)
                {
                    var ps = (GrapeCity.Spreadsheet.Printing.PageSetup)((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.EvenPage;
                    var text = SpreadExcelExporter.ParseHeaderFooterText(value, this, false, EvenImages, EvenColors, ps, true);
                    ps.SetHeaderFooter(text, value, true);
                }
                evenHeader = value;
            }
        }

        /// <summary>
        /// Gets or sets the text to be used for the header.
        /// </summary>
        [DefaultValue((string)null)]
        [FpDescription("PrintInfo.Header")]
        public string Header
        {
            get
            {
                // Attached: read from the main PageSetup, which holds the header used when no
                // first-page or even-page variant applies.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    return this.GetHeaderFooterText(ps, true);
                }
                return header;
            }
            set
            {
                // Parsed with Images and Colors. Assigning null or an empty string passes that
                // value to the parser and then to SetHeaderFooter.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    var text = SpreadExcelExporter.ParseHeaderFooterText(value, this, false, Images, Colors, ps, true);
                    ps.SetHeaderFooter(text, value, true);
                }
                header = value;
            }
        }

        /// <summary>
        /// Gets or sets the text to be used for the footer on the first page.
        /// </summary>
        [DefaultValue((string)null)]
        [FpDescription("PrintInfo.FirstFooter")]
        public string FirstFooter
        {
            get
            {
                // Attached: the footer is read from the FirstPage sub-setup with header false.
                if (sheet != null)
                {
                    var ps = (GrapeCity.Spreadsheet.Printing.PageSetup)((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.FirstPage;
                    return this.GetHeaderFooterText(ps, false);
                }
                return firstFooter;
            }
            set
            {
                // Same parsing as FirstHeader, but it fills the footer slot of the first-page
                // setup.
                if (sheet != null)
                {
                    var ps = (GrapeCity.Spreadsheet.Printing.PageSetup)((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.FirstPage;
                    var text = SpreadExcelExporter.ParseHeaderFooterText(value, this, false, FirstImages, FirstColors, ps, false);
                    ps.SetHeaderFooter(text, value, false);
                }
                firstFooter = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the first page would use different header and footer from all other pages.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.DifferentFirstPageHeaderFooter")]
        public bool DifferentFirstPageHeaderFooter
        {
            get
            {
                // The first-page texts are stored whatever this flag says; the flag only decides
                // whether they apply.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    return ps.DifferentFirstPageHeaderFooter;
                }
                return differentFirstPageHeaderFooter;
            }
            set
            {
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    ps.DifferentFirstPageHeaderFooter = value;
                }
                differentFirstPageHeaderFooter = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the header and footer on odd-numbered pages are different from those on even-numbered pages.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.OddAndEvenPagesHeaderFooter")]
        public bool OddAndEvenPagesHeaderFooter
        {
            get
            {
                // The even-page texts are kept independently of this flag, which only switches
                // them on or off.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    return ps.OddAndEvenPagesHeaderFooter;
                }
                return oddAndEvenPagesHeaderFooter;
            }
            set
            {
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    ps.OddAndEvenPagesHeaderFooter = value;
                }
                oddAndEvenPagesHeaderFooter = value;
            }
        }

        /// <summary>
        /// Gets or sets the text to be used for the footer on the even pages.
        /// </summary>
        [DefaultValue((string)null)]
        [FpDescription("PrintInfo.EvenFooter")]
        public string EvenFooter
        {
            get
            {
                // Attached: read from the EvenPage sub-setup's footer slot.
                if (sheet != null)
                {
                    var ps = (GrapeCity.Spreadsheet.Printing.PageSetup)((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.EvenPage;
                    return this.GetHeaderFooterText(ps, false);
                }
                return this.evenFooter;
            }
            set
            {
                // Parsed with EvenImages and EvenColors into the EvenPage footer slot.
                if (sheet != null)
                {
                    var ps = (GrapeCity.Spreadsheet.Printing.PageSetup)((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.EvenPage;
                    var text = SpreadExcelExporter.ParseHeaderFooterText(value, this, false, EvenImages, EvenColors, ps, false);
                    ps.SetHeaderFooter(text, value, false);
                }
                this.evenFooter = value;
            }
        }

        /// <summary>
        /// Gets or sets the text to be used for the footer.
        /// </summary>
        [DefaultValue((string)null)]
        [FpDescription("PrintInfo.Footer")]
        public string Footer
        {
            get
            {
                // Attached: read from the main PageSetup's footer slot.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    return this.GetHeaderFooterText(ps, false);
                }
                return footer;
            }
            set
            {
                // Parsed with Images and Colors into the main PageSetup's footer slot.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    var text = SpreadExcelExporter.ParseHeaderFooterText(value, this, false, Images, Colors, ps, false);
                    ps.SetHeaderFooter(text, value, false);
                }
                footer = value;
            }
        }

        /// <summary>
        /// Adds the section marker and its text only when the text is non-empty, so blank sections
        /// leave no marker behind.
        /// </summary>
        private void AppendSection(StringBuilder builder, string text, string symbol)
        {
            if (!string.IsNullOrEmpty(text))
            {
                builder.Append(symbol);
                builder.Append(text);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Sets or gets the message the sheet should raise when a print job is abandoned.
        /// </summary>
        [DefaultValue((string)null)]
        [FpDescription("PrintInfo.AbortMessage")]
        public string AbortMessage
        {
            get
            {
                return abortMessage;
            }
            // An empty string is stored as null, so setting "" and reading it back gives null.
            set
            {
                if (value != null && value.Length == 0)
                    abortMessage = null;
                else
                    abortMessage = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of pages to print vertically.
        /// </summary>
        [DefaultValue(1)]
        [FpDescription("PrintInfo.PagesTall")]
        public int SmartPrintPagesTall
        {
            get
            {
                // Attached: UnlimitedPages becomes int.MaxValue and any other negative becomes 0,
                // so -1 reads as 0. The setter writes its value to the sheet unchanged.
                if (sheet != null)
                {
                    int i = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.FitToPagesTall;
                    if (i == PrintInfo.UnlimitedPages) i = int.MaxValue;
                    return Math.Max(0, i);
                }
                return pagesTall;
            }
            set
            {
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    ps.FitToPagesTall = value;
                }
                pagesTall = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of pages to print horizontally.
        /// </summary>
        [DefaultValue(1)]
        [FpDescription("PrintInfo.PagesWide")]
        public int SmartPrintPagesWide
        {
            get
            {
                // Same mapping as SmartPrintPagesTall, applied to FitToPagesWide.
                if (sheet != null)
                {
                    int i = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.FitToPagesWide;
                    if (i == PrintInfo.UnlimitedPages) i = int.MaxValue;
                    return Math.Max(0, i);
                }
                return pagesWide;
            }
            set
            {
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    ps.FitToPagesWide = value;
                }
                pagesWide = value;
            }
        }

        /// <summary>
        /// Gets or sets the settings for centering the sheet.
        /// </summary>
        [DefaultValue(Centering.None)]
        [FpDescription("PrintInfo.Centering")]
        public Centering Centering
        {
            get
            {
                // Rebuilt from the two PageSetup flags: both set gives Both, only horizontal gives
                // Horizontal, only vertical gives Vertical, and neither gives None.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    if (ps.CenterHorizontally && ps.CenterVertically)
                        return Centering.Both;
                    else if (ps.CenterHorizontally)
                        return Centering.Horizontal;
                    else if (ps.CenterVertically)
                        return Centering.Vertical;
                    else
                        return Centering.None;
                }
                return centering;
            }
            set
            {
                // Uses the same two-flag mapping as ApplyToPageSetup. Each branch sets both flags,
                // so no flag from the previous value remains.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    if (value == Centering.Vertical)
                    {
                        ps.CenterHorizontally = false;
                        ps.CenterVertically = true;
                    }
                    else if (value == Centering.Horizontal)
                    {
                        ps.CenterVertically = false;
                        ps.CenterHorizontally = true;
                    }
                    else if (value == Centering.Both)
                    {
                        ps.CenterHorizontally = true;
                        ps.CenterVertically = true;
                    }
                    else
                    {
                        ps.CenterHorizontally = false;
                        ps.CenterVertically = false;
                    }
                }
                centering = value;
            }
        }

        /// <summary>
        /// Gets or sets the HeaderFooter images for the first page.
        /// </summary>
        [Browsable(false)]
        [DefaultValue((string)null)]
        public Image[] FirstImages
        {
            get
            {
                // Array properties only replace the field. Headers already pushed to an attached
                // sheet are not parsed again, so set these before the texts.
                return this.firstImages;
            }
            set
            {
                this.firstImages = value;
            }
        }

        /// <summary>
        /// Gets or sets the HeaderFooter images for even pages.
        /// </summary>
        [Browsable(false)]
        [DefaultValue((string)null)]
        public Image[] EvenImages
        {
            get
            {
                return this.evenImages;
            }
            set
            {
                this.evenImages = value;
            }
        }

        /// <summary>
        /// Gets or sets the HeaderFooter images.
        /// </summary>
        [Browsable(false)]
        [DefaultValue((string)null)]
        public Image[] Images
        {
            get
            {
                return this.images;
            }
            set
            {
                this.images = value;
            }
        }

        /// <summary>
        /// Gets or sets the HeaderFooter colors for the first page.
        /// </summary>
        [Browsable(false)]
        [DefaultValue((string)null)]
        public Color[] FirstColors
        {
            get
            {
                return this.firstColors;
            }
            set
            {
                this.firstColors = value;
            }
        }

        /// <summary>
        /// Gets or sets the HeaderFooter colors for even pages.
        /// </summary>
        [Browsable(false)]
        [DefaultValue((string)null)]
        public Color[] EvenColors
        {
            get
            {
                return this.evenColors;
            }
            set
            {
                this.evenColors = value;
            }
        }

        /// <summary>
        /// Gets or sets the HeaderFooter colors.
        /// </summary>
        [Browsable(false)]
        [DefaultValue((string)null)]
        public Color[] Colors
        {
            get
            {
                return this.colors;
            }
            set
            {
                this.colors = value;
            }
        }

        /// <summary>
        /// Gets or sets the starting position for repeated columns.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RepeatColStart")]
        public int RepeatColStart
        {
            get
            {
                // Attached with print-title columns: returns their first column. Otherwise, even
                // when attached, it returns the field.
                if (sheet != null)
                {
                    var rf = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintTitleColumns;
                    if (!rf.IsEmpty())
                    {
                        return rf.Column;
                    }
                }
                return repeatColStart;
            }
            set
            {
                // Compares with the getter, so setting the current value does nothing. Otherwise
                // it rebuilds the title columns with the current end, and both -1 clears them.
                // Example: end 3, set start 1, giving columns 1 to 3.
                if (this.RepeatColStart != value)
                {
                    if (sheet != null)
                    {
                        int col2 = this.RepeatColEnd;
                        if (value == -1 && col2 == -1)
                            ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintTitleColumns = GrapeCity.Spreadsheet.Reference.Empty;
                        else
                            ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintTitleColumns = new GrapeCity.Spreadsheet.Reference(-1, value, -1, col2);
                    }
                    repeatColStart = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the ending position for repeated columns.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RepeatColEnd")]
        public int RepeatColEnd
        {
            get
            {
                // Attached: returns the title range's last column, or -1 when the sheet has no
                // title columns, whatever the field holds.
                if (sheet != null)
                {
                    var rf = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintTitleColumns;
                    if (!rf.IsEmpty())
                    {
                        return rf.Column2;
                    }
                    else
                        return -1;
                }
                return repeatColEnd;
            }
            set
            {
                // Rebuilds the title columns from the current start and the new end; both -1
                // clears them. Equal values are a no-op.
                if (this.RepeatColEnd != value)
                {
                    if (sheet != null)
                    {
                        int col = this.RepeatColStart;
                        if (value == -1 && col == -1)
                            ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintTitleColumns = GrapeCity.Spreadsheet.Reference.Empty;
                        else
                            ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintTitleColumns = new GrapeCity.Spreadsheet.Reference(-1, col, -1, value);
                    }
                    repeatColEnd = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the starting position for repeated rows.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RepeatRowStart")]
        public int RepeatRowStart
        {
            get
            {
                // Attached: the first title row, or -1 when there are no title rows.
                if (sheet != null)
                {
                    var rf = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintTitleRows;
                    if (!rf.IsEmpty())
                    {
                        return rf.Row;
                    }
                    else
                        return -1;
                }
                return repeatRowStart;
            }
            set
            {
                // Rebuilds the title rows with -1 column positions from the new start and the
                // current end; both -1 empties them.
                if (this.RepeatRowStart != value)
                {
                    if (sheet != null)
                    {
                        int row2 = this.RepeatRowEnd;
                        if (row2 == -1 && value == -1)
                            ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintTitleRows = GrapeCity.Spreadsheet.Reference.Empty;
                        else
                            ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintTitleRows = new GrapeCity.Spreadsheet.Reference(value, -1, row2, -1);
                    }
                    repeatRowStart = value;
                }
            }
        }

        /// <summary>
        /// Sets or gets the ending position for repeated rows.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RepeatRowEnd")]
        public int RepeatRowEnd
        {
            get
            {
                // Attached: the last title row, or -1 when no title rows are set.
                if (sheet != null)
                {
                    var rf = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintTitleRows;
                    if (!rf.IsEmpty())
                    {
                        return rf.Row2;
                    }
                    else
                        return -1;
                }
                return repeatRowEnd;
            }
            set
            {
                // Same pattern as RepeatRowStart, using the current start and the new end.
                if (this.RepeatRowEnd != value)
                {
                    if (sheet != null)
                    {
                        int row = this.RepeatRowStart;
                        if (row == -1 && value == -1)
                            ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintTitleRows = GrapeCity.Spreadsheet.Reference.Empty;
                        else
                            ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintTitleRows = new GrapeCity.Spreadsheet.Reference(row, -1, value, -1);
                    }
                    repeatRowEnd = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the header.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.HeaderHeight")]
        public int HeaderHeight
        {
            get
            {
                // Plain field with a default of -1. Nothing here pushes it to the PageSetup.
                return this.headerHeightValue;
            }
            set
            {
                this.headerHeightValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the footer.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.FooterHeight")]
        public int FooterHeight
        {
            get
            {
                return this.footerHeightValue;
            }
            set
            {
                this.footerHeightValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the print job.
        /// </summary>
        [DefaultValue((string)null)]
        [FpDescription("PrintInfo.JobName")]
        public string JobName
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
        /// Gets or sets the margins for the print job.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [FpDescription("PrintInfo.Margin")]
        public PrintMargin Margin
        {
            get
            {
                return this.margin;
            }
            set
            {
                // Attached: the outgoing margin is detached first. A non-null margin is attached
                // with true, which pushes its values. Null zeroes all six PageSetup margins unless
                // the spread control has ExcelCompatiblePrinting enabled, in which case the sheet
                // keeps its margins.
                if (sheet != null)
                {
                    if (this.margin != null)
                        this.margin.DetachSheet();

                    if (value != null)
                        value.AttachSheet(sheet, true);
                    else
                    {
                        var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                        // The spread control is reached through the workbook and may be absent,
                        // which is treated the same as the feature being off.
                        RalraNo spread = sheet.WorkbookImpl?.spreadControl;
                        if (spread == null || !spread.Features.ExcelCompatiblePrinting)
                        {
                            ps.BottomMargin = 0;
                            ps.TopMargin = 0;
                            ps.LeftMargin = 0;
                            ps.RightMargin = 0;
                            ps.HeaderMargin = 0;
                            ps.FooterMargin = 0;
                        }
                    }

                    // When a UI manager exists, it is told that the print margins changed so it
                    // can invalidate the sheet.
                    if (sheet.OwnerWorkbookSet.WinUIManager != null)
                    {
                        SpreadWinUIManager ui = sheet.OwnerWorkbookSet.WinUIManager;
                        ui.InvalidateChartsheet(sheet, GrapeCity.Spreadsheet.UI.ActionCategory.PrintMarginsChanged);
                    }
                }
                this.margin = value;
            }
        }

        protected bool ShouldSerializeMargin()
        {
            // Designer hook that reports whether any PrintMargin property differs from its
            // declared default.
            return HasNonDefaultMargin();
        }

        internal bool HasNonDefaultMargin()
        {
            // Walks PrintMargin's properties and returns true at the first one whose value differs
            // from its DefaultValue. Properties without that attribute, and null values, are
            // skipped.
            PropertyDescriptorCollection propertyDescriptorCollection = TypeDescriptor.GetProperties(typeof(PrintMargin));
            foreach (PropertyDescriptor propertyDescriptor in propertyDescriptorCollection)
            {
                var defaultValueAttribute = (DefaultValueAttribute)propertyDescriptor.Attributes[typeof(DefaultValueAttribute)];
                var value = propertyDescriptor.GetValue(this.margin);
                // Uses Equals on boxed values, so the attribute's default must have exactly the
                // property's type; an int default never equals a float value.
                if ((null != defaultValueAttribute) && null != value && !defaultValueAttribute.Value.Equals(value))
                {
                    return true;
                }
            }
            return false;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeNoPrinterSetting()
        {
            // Null, or equal to NoPrinterPrintInfo.Default, means there is nothing to save; the
            // test relies on that type's Equals.
            if (this.noPrinterSetting != null)
            {
                if (this.noPrinterSetting.Equals(NoPrinterPrintInfo.Default))
                    return false;
                else
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gets or sets the PrintInfo orientation.
        /// </summary>
        [DefaultValue(PrintOrientation.Auto)]
        [FpDescription("PrintInfo.Orientation")]
        public PrintOrientation Orientation
        {
            get
            {
                // Attached: cast straight from the page-setup orientation, which relies on both
                // enums sharing numbering.
                if (sheet != null)
                    return (PrintOrientation)((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.Orientation;
                else
                    return orientation;
            }
            set
            {
                // The setter uses the byte cast as ApplyToPageSetup does, then stores the field.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    ps.Orientation = (GrapeCity.Spreadsheet.Printing.PageOrientation)(byte)value;
                }
                orientation = value;
            }
        }
        #endregion

        #region More Properties

        /// <summary>
        /// Gets or sets the order of the data on the printed page.
        /// </summary>
        [FpDescription("PrintInfo.PageOrder")]
        [DefaultValue(PrintPageOrder.Auto)]
        public PrintPageOrder PageOrder
        {
            get
            {
                // Attached: the sheet's Order enum cast to PrintPageOrder; IsColumnFooterPage
                // reads this getter.
                if (sheet != null)
                    return (PrintPageOrder)((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.Order;
                else
                    return pageOrder;
            }
            set
            {
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    ps.Order = (GrapeCity.Spreadsheet.Printing.Order)(byte)value;
                }
                pageOrder = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the border should appear.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowBorder")]
        public bool ShowBorder
        {
            get
            {
                return this.showBorder;
            }
            set
            {
                this.showBorder = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether print to pdf security.
        /// </summary>
        [Browsable(false)]
        [FpDescription("PrintInfo.PdfSecurity")]
        [DefaultValue((string)null)]
        public FarPoint.PDF.PdfSecurity PdfSecurity
        {
            get
            {
                return this.pdfSecurity;
            }
            set
            {
                this.pdfSecurity = value;
            }
        }

        /// <summary>
        /// Gets or sets the setting for footers for columns.
        /// </summary>
        [DefaultValue(PrintHeader.Inherit)]
        [FpDescription("PrintInfo.ShowColumnFooter")]
        public PrintHeader ShowColumnFooter
        {
            get
            {
                return this.showColumnFooter;
            }
            set
            {
                this.showColumnFooter = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether column footers(s) are shown at the botton of each printed RalraNo.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowColumnFooterEachPage")]
        public bool ShowColumnFooterEachPage
        {
            get
            {
                return this.showColumnFooterEachPage;
            }
            set
            {
                this.showColumnFooterEachPage = value;
            }
        }

        internal bool GetColumnFooterVisible(bool a)
        {

            // Resolves the tri-state against a caller-supplied default: Inherit returns a, Show
            // returns true and Hide returns false.
            if (this.ShowColumnFooter == PrintHeader.Inherit) { return a; }
            else if (this.ShowColumnFooter == PrintHeader.Show) { return true; }
            return false;
        }

        /// <summary>
        /// Decides whether the current page prints column footers when they are not shown on every
        /// page. Example with 3 pages across and 2 down in OverThenDown: 3 × (2 − 1) = 3, so
        /// indices 3 to 5 (pages 4 to 6) qualify. Otherwise it picks pages whose 1-based number
        /// is a multiple of pagesAcross.
        /// </summary>
        internal bool IsColumnFooterPage()
        {
            if (this.showColumnFooterEachPage)
            {
                return true;
            }
            else
            {
                // Goes through the PageOrder getter, so an attached sheet's order picks the
                // branch. OverThenDown qualifies only the last row of pages.
                if (this.PageOrder == PrintPageOrder.OverThenDown)
                {
                    if (this.pagesAcross * (this.pagesDown - 1) < this.currentPageIndex + 1)
                    {
                        return true;
                    }
                }
                else
                {
                    if ((this.currentPageIndex + 1) % this.pagesAcross == 0)
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Gets or sets the setting for headers for columns.
        /// </summary>
        [DefaultValue(PrintHeader.Inherit)]
        [FpDescription("PrintInfo.ShowColumnHeader")]
        public PrintHeader ShowColumnHeader
        {
            get
            {
                // Attached: a null PrintColumnHeader means Inherit, and true or false give Show or
                // Hide.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    if (ps.PrintColumnHeader != null)
                    {
                        if (!(bool)ps.PrintColumnHeader)
                        {
                            return PrintHeader.Hide;
                        }
                        return PrintHeader.Show;
                    }
                    return PrintHeader.Inherit;
                }
                return this.showColumnHeader;
            }
            set
            {
                // Inherit stores null on the sheet so the sheet's own setting applies; Show and
                // Hide store true and false.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    if (value == PrintHeader.Inherit)
                    {
                        ps.PrintColumnHeader = null;
                    }
                    else
                    {
                        ps.PrintColumnHeader = value == PrintHeader.Show ? (bool?)true : (bool?)false;
                    }
                }
                this.showColumnHeader = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether column header(s) are shown at the top of each printed RalraNo.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowColumnHeaders")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowColumnHeaders
        {
            // Legacy bool view. Reading treats Inherit as shown, and writing can produce only Show
            // or Hide, never Inherit.
            get { return this.GetColumnHeaderVisible(true); }
            set { SetColumnHeaderVisible(value); }
        }

        internal bool GetColumnHeaderVisible(bool a)
        {
            // Same tri-state resolution as GetColumnFooterVisible, applied to the column header
            // setting.
            if (this.ShowColumnHeader == PrintHeader.Inherit) { return a; }
            else if (this.ShowColumnHeader == PrintHeader.Show) { return true; }
            return false;
        }

        internal void SetColumnHeaderVisible(bool a)
        {
            // Goes through the ShowColumnHeader setter, so an attached sheet is updated too.
            if (a) ShowColumnHeader = PrintHeader.Show;
            else ShowColumnHeader = PrintHeader.Hide;
        }

        /// <summary>
        /// Gets or sets a value specifying whether to print on both sides of the page.
        /// </summary>
        [DefaultValue(System.Drawing.Printing.Duplex.Default)]
        [FpDescription("PrintInfo.Duplex")]
        public System.Drawing.Printing.Duplex Duplex
        {
            get
            {
                // Stored only here and serialized; this class never pushes it to the PageSetup.
                return this.duplex;
            }
            set
            {
                this.duplex = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the FarPoint Spread should provide a print preview implementation similar to Microsoft Excel's version.
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        [FpDescription("RalraNo.ShowEnhancedPrintPreviewDialog")]
        public bool EnhancePreview
        {
            get
            {
                return this.enhancePreview;
            }
            set
            {
                if (enhancePreview != value)
                {
                    enhancePreview = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the print preview dialog should have a button to show a page setup.
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        [FpDescription("RalraNo.ShowPageSetupButton")]
        public bool ShowPageSetupButton
        {
            get
            {
                return this.showPageSetupButton;
            }
            set
            {
                if (this.showPageSetupButton != value)
                {
                    this.showPageSetupButton = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of copies to print.
        /// </summary>
        [DefaultValue(1)]
        [FpDescription("PrintInfo.Copies")]
        internal short Copies
        {
            get
            {
                // Attached: the sheet's int copy count is narrowed to short. The setter widens it
                // back when writing.
                if (sheet != null)
                {
                    return (short)((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.NumberOfCopies;
                }
                return this.copies;
            }
            set
            {
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    ps.NumberOfCopies = (int)value;
                }
                this.copies = value;
            }
        }

        /// <summary>
        /// Gets or sets the setting for titles before the sheets are printed.
        /// </summary>
        [DefaultValue(PrintTitle.Inherit)]
        [FpDescription("PrintInfo.ShowTitle")]
        public PrintTitle ShowTitle
        {
            get
            {
                return this.showTitle;
            }
            set
            {
                this.showTitle = value;
            }
        }

        /// <summary>
        /// Gets or sets the setting for subtitles before the sheets are printed.
        /// </summary>
        [DefaultValue(PrintTitle.Inherit)]
        [FpDescription("PrintInfo.ShowSubtitle")]
        public PrintTitle ShowSubtitle
        {
            get
            {
                return this.showSubtitle;
            }
            set
            {
                this.showSubtitle = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the sheets should be printed in color.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.ShowColor")]
        public bool ShowColor
        {
            get
            {
                // The sheet stores the inverse flag BlackAndWhite, so ShowColor true means
                // BlackAndWhite false and the reverse.
                if (sheet != null)
                    return !((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.BlackAndWhite;
                else
                    return this.showColor;
            }
            set
            {
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    ps.BlackAndWhite = !value;
                }
                this.showColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the sheets should be printed with the sheets' existing gridlines.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowGrid")]
        public bool ShowGrid
        {
            get
            {
                // Attached: maps one to one onto PrintGridlines.
                if (sheet != null)
                    return ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintGridlines;
                else
                    return this.showGrid;
            }
            set
            {
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    ps.PrintGridlines = value;
                }
                this.showGrid = value;
            }
        }

        /// <summary>
        /// Gets or sets the setting for headers for rows.
        /// </summary>
        [DefaultValue(PrintHeader.Inherit)]
        [FpDescription("PrintInfo.ShowRowHeader")]
        public PrintHeader ShowRowHeader
        {
            get
            {
                // Same tri-state mapping as ShowColumnHeader, using PrintRowHeader.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    if (ps.PrintRowHeader != null)
                    {
                        if (!(bool)ps.PrintRowHeader)
                        {
                            return PrintHeader.Hide;
                        }
                        return PrintHeader.Show;
                    }
                    return PrintHeader.Inherit;
                }
                return this.showRowHeader;
            }
            set
            {
                // Inherit becomes null on the sheet; Show and Hide become true and false.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    if (value == PrintHeader.Inherit)
                    {
                        ps.PrintRowHeader = null;
                    }
                    else
                    {
                        ps.PrintRowHeader = value == PrintHeader.Show ? (bool?)true : (bool?)false;
                    }
                }
                this.showRowHeader = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether row header(s) are shown at the left of each printed page.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowRowHeaders")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowRowHeaders
        {
            // Legacy bool view over ShowRowHeader. Reading treats Inherit as shown, and writing
            // yields only Show or Hide.
            get { return this.GetRowHeaderVisible(true); }
            set { this.SetRowHeaderVisible(value); }
        }

        internal bool GetRowHeaderVisible(bool a)
        {
            // Inherit defers to the caller's default a.
            if (this.ShowRowHeader == PrintHeader.Inherit) return a;
            else if (this.ShowRowHeader == PrintHeader.Show) return true;
            return false;
        }

        internal void SetRowHeaderVisible(bool a)
        {
            // Writes through the ShowRowHeader setter, reaching an attached sheet.
            if (a) ShowRowHeader = PrintHeader.Show;
            else ShowRowHeader = PrintHeader.Hide;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the sheets should print with shadows.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowShadows")]
        public bool ShowShadows
        {
            get
            {
                return this.showShadows;
            }
            set
            {
                this.showShadows = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to print the entire sheets and ignore the start and end page numbers.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.UseMax")]
        public bool UseMax
        {
            get
            {
                return this.useMax;
            }
            set
            {
                this.useMax = value;
            }
        }

        /// <summary>
        /// Gets or sets the type for the range of pages to print.
        /// </summary>
        [DefaultValue(PrintType.All)]
        [FpDescription("PrintInfo.PrintType")]
        public PrintType PrintType
        {
            get
            {
                return this.printType;
            }
            set
            {
                this.printType = value;
            }
        }

        /// <summary>
        /// Gets or sets the starting page number when printing a range of pages.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.PageStart")]
        public int PageStart
        {
            get
            {
                return this.pageStart;
            }
            set
            {
                // Keeps the cursor in step with the range: 5 gives index 4, while 0 or -1 give
                // index 0.
                this.pageStart = value;
                this.currentPageIndex = value < 1 ? 0 : value - 1;
            }
        }

        /// <summary>
        /// Gets or sets the ending page number when printing a range of pages.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.PageEnd")]
        public int PageEnd
        {
            get { return pageEnd; }
            set { pageEnd = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to print the sheet according to the specified SmartPrint rules or the spread as constrained to fit on one page.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.UseSmartPrint")]
        public bool UseSmartPrint
        {
            get
            {
                // Attached: maps onto the PageSetup's FitToPages switch.
                if (sheet != null)
                    return ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.FitToPages;
                else
                    return this.useSmartPrint;
            }
            set
            {
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    ps.FitToPages = value;
                }
                this.useSmartPrint = value;
            }
        }

        /// <summary>
        /// Gets or sets the starting column for a range of columns to print.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.ColStart")]
        public int ColStart
        {
            get
            {
                // Attached: an empty print area reads as -1, whatever the field holds.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea;
                    if (!ps.IsEmpty())
                    {
                        return ps.Column;
                    }
                    return -1;
                }
                return colStart;
            }
            set
            {
                // Three cases. Clearing the only set bound empties the area, a bound set on an
                // empty area gives a reference with only that bound, and otherwise the other three
                // bounds are kept. Example: rows 0-9 and columns 0-4, then ColStart = 2, gives
                // columns 2-4.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea;
                    if (value == -1 && ps.Column2 == -1 && ps.Row == -1 && ps.Row2 == -1)
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea = GrapeCity.Spreadsheet.Reference.Empty;
                    }
                    else if (ps.IsEmpty())
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(-1, value, -1, -1);
                    }
                    else
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(ps.Row, value, ps.Row2, ps.Column2);
                    }
                }
                colStart = value;
            }
        }

        /// <summary>
        /// Gets or sets the ending column for a range of columns to print.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.ColEnd")]
        public int ColEnd
        {
            get
            {
                // Attached: the area's last column, or -1 when no print area is set.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea;
                    if (!ps.IsEmpty())
                    {
                        return ps.Column2;
                    }
                    return -1;
                }
                return colEnd;
            }
            set
            {
                // Same three cases as ColStart, changing only the last column of the reference.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea;
                    if (value == -1 && ps.Column == -1 && ps.Row == -1 && ps.Row2 == -1)
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea = GrapeCity.Spreadsheet.Reference.Empty;
                    }
                    else if (ps.IsEmpty())
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(-1, -1, -1, value);
                    }
                    else
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(ps.Row, ps.Column, ps.Row2, value);
                    }
                }
                colEnd = value;
            }
        }

        /// <summary>
        /// Gets or sets the starting row for a range of rows to print.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RowStart")]
        public int RowStart
        {
            get
            {
                // Attached: the area's first row, or -1 for an empty area.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea;
                    if (!ps.IsEmpty())
                    {
                        return ps.Row;
                    }
                    return -1;
                }
                return rowStart;
            }
            set
            {
                // Same three cases as ColStart, changing only the first row.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea;
                    if (value == -1 && ps.Column == -1 && ps.Column2 == -1 && ps.Row2 == -1)
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea = GrapeCity.Spreadsheet.Reference.Empty;
                    }
                    else if (ps.IsEmpty())
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(value, -1, -1, -1);
                    }
                    else
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(value, ps.Column, ps.Row2, ps.Column2);
                    }
                }
                rowStart = value;
            }
        }

        /// <summary>
        /// Gets or sets the ending row for a range of rows to print.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RowEnd")]
        public int RowEnd
        {
            get
            {
                // Attached: the area's last row, or -1 for an empty area.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea;
                    if (!ps.IsEmpty())
                    {
                        return ps.Row2;
                    }
                    return -1;
                }
                return this.rowEnd;
            }
            set
            {
                // Same three cases as ColStart, changing only the last row.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea;
                    if (value == -1 && ps.Column == -1 && ps.Column2 == -1 && ps.Row == -1)
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea = GrapeCity.Spreadsheet.Reference.Empty;
                    }
                    else if (ps.IsEmpty())
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(-1, -1, value, -1);
                    }
                    else
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(ps.Row, ps.Column, value, ps.Column2);
                    }
                }
                this.rowEnd = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to preview the print job.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.Preview")]
        public bool Preview
        {
            get
            {
                return this.preview;
            }
            set
            {
                this.preview = value;
            }
        }

        /// <summary>
        /// Gets or sets the page number for the first page.
        /// </summary>
        [DefaultValue(1)]
        [FpDescription("PrintInfo.FirstPageNumber")]
        public int FirstPageNumber
        {
            get
            {
                // Attached: negative sheet values read as 1, while FirstPageNumberInteral returns
                // them raw. Detached, the field is returned unchanged, which after the
                // parameterless constructor is UnlimitedPages.
                if (sheet != null)
                {
                    int i = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.FirstPageNumber;
                    if (i >= 0)
                        return i;
                    return 1;
                }
                return this.firstPageNumber;
            }
            set
            {
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    ps.FirstPageNumber = value;
                }
                this.firstPageNumber = value;
            }
        }

        internal int FirstPageNumberInteral
        {
            // Raw first page number with no clamping, so a negative sheet value comes back as it
            // is.
            get
            {
                if (sheet != null)
                {
                    return ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.FirstPageNumber;
                }
                return this.firstPageNumber;
            }
        }

        /// <summary>
        /// Gets or sets the name of the printer.
        /// </summary>
        [DefaultValue((string)null)]
        [FpDescription("PrintInfo.Printer")]
        public string Printer
        {
            get
            {
                return this.printer;
            }
            // Invalidates both cached hard margins so the next read measures the newly named
            // printer.
            set
            {
                this.printer = value;
                this.printerHardMarginX = this.printerHardMarginY = -1;
            }
        }

        internal float PrinterHardMarginX
        {
            get
            {
                // Loads on demand, with -1 as the not-loaded marker. One load fills both X and Y.
                if (this.printerHardMarginX == -1) { LoadPrinterHardMargins(); }
                return this.printerHardMarginX;
            }
        }

        internal float PrinterHardMarginY
        {
            get
            {
                if (this.printerHardMarginY == -1) { LoadPrinterHardMargins(); }
                return this.printerHardMarginY;
            }
        }

        /// <summary>
        /// A named printer is looked up among the installed ones. If it is not found, PrintDocument
        /// stays on the default printer, whose printable area is still cached for this name. With
        /// no name, the shared default margins are used.
        /// </summary>
        private void LoadPrinterHardMargins()
        {
            PrintDocument printDoc = new PrintDocument();
            string printerName = Printer;
            if (!string.IsNullOrEmpty(printerName))
            {
                PrinterSettings.StringCollection printers = PrinterSettings.InstalledPrinters;
                // Uses an exact, case-sensitive string comparison against the installed printer
                // names.
                for (int i = 0; i < printers.Count; i++)
                {
                    if (printers[i] == printerName)
                    {
                        printDoc.PrinterSettings.PrinterName = Printer;
                        break;
                    }
                }
                // The X and Y of the printable area returned by RalraNo.GetPrintableArea become
                // the hard margins.
                RectangleF pageSize = RalraNo.GetPrintableArea(printDoc.DefaultPageSettings);
                this.printerHardMarginX = pageSize.X;
                this.printerHardMarginY = pageSize.Y;
            }
            else
            {
                this.printerHardMarginX = PrintInfo.DefaultHardMarginX;
                this.printerHardMarginY = PrintInfo.DefaultHardMarginY;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a print dialog box appears before printing.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.ShowPrintDialog")]
        public bool ShowPrintDialog
        {
            get
            {
                return this.showPrintDialog;
            }
            set
            {
                this.showPrintDialog = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not columns should be optimally fit to the printed page.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.BestFitCols")]
        public bool BestFitCols
        {
            get
            {
                return this.bestFitCols;
            }
            set
            {
                this.bestFitCols = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not rows should be optimally fit to the printed page.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.BestFitRows")]
        public bool BestFitRows
        {
            get
            {
                return this.bestFitRows;
            }
            set
            {
                this.bestFitRows = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not optimally column should consider with spancell or not.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.BestFitWithSpan")]
        public bool BestFitWithSpan
        {
            get
            {
                return bestFitWithSpan;
            }
            set
            {
                bestFitWithSpan = value;
            }
        }

        /// <summary>
        /// Gets or sets a factor for magnifying or reducing the zoom of the print preview.
        /// </summary>
        [DefaultValue(0.0f)]
        [FpDescription("PrintInfo.ZoomFactor")]
        public float ZoomFactor
        {
            get
            {
                // Attached: percent divided by 100, so a sheet zoom of 125 reads as 1.25.
                if (sheet != null)
                    return ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.Zoom / 100.00f;
                else
                    return this.zoomFactor;
            }
            set
            {
                // Values outside 0 to 4 are ignored without error. Accepted values are rounded to
                // a whole percent on the sheet, so 0.333 is stored as 33 and reads back as 0.33
                // while attached.
                if (value >= 0 && value <= 4)
                {
                    if (sheet != null)
                    {
                        var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                        ps.Zoom = (int)Math.Round(value * 100f);
                    }
                    this.zoomFactor = value;
                }
            }
        }

        internal float PrintingZoomFactor
        {
            get
            {
                // Fallback order: explicit snapshot, then this object's zoom field, then the
                // attached sheet view's zoom. Detached with no zoom set, the result is 0.
                if (this.printingZoomFactor == 0f)
                {
                    if (this.zoomFactor != 0f)
                        return this.zoomFactor;
                    else if (sheet != null)
                    {
                        var ss = sheet;
                        return ss != null ? ss.SheetView.ZoomFactor : ((GrapeCity.Spreadsheet.Worksheet)sheet).View.ZoomScale / 100f;
                    }

                }
                return printingZoomFactor;
            }
            set { this.printingZoomFactor = value; }
        }

        internal void CapturePrintingZoom()
        {
            // Takes the zoom through the getter, so an attached sheet's percent is used. A zoom of
            // 0 leaves the fallback chain in PrintingZoomFactor active.
            this.printingZoomFactor = ZoomFactor;
        }

        /// <summary>
        /// Gets or sets the opacity for images, shapes, charts, or data drawn on the spread.
        /// </summary>
        [DefaultValue(255)]
        [FpDescription("PrintInfo.Opacity")]
        public int Opacity
        {
            get
            {
                return this.OpacityLevel;
            }
            set
            {
                // Values outside 0 to 255 are dropped silently; setting 300 keeps the previous
                // level.
                if (value >= 0 && value <= 255)
                {
                    this.OpacityLevel = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the comments should be printed as notes.
        /// </summary>
        [DefaultValue(PrintNotes.None)]
        [FpDescription("PrintInfo.PrintNotes")]
        public PrintNotes PrintNotes
        {
            get
            {
                // Attached: the sheet's comment mode cast to PrintNotes, so both enums must share
                // numbering.
                if (sheet != null)
                    return (PrintNotes)((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PrintComments;
                else
                    return this.notesMode;
            }
            set
            {
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    ps.PrintComments = (GrapeCity.Spreadsheet.Printing.CellComments)(byte)value;
                }
                this.notesMode = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not shapes should be printed.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.PrintShapes")]
        public bool PrintShapes
        {
            get
            {
                // Alias of the internal PrintObjects flag.
                return this.PrintObjects;
            }
            set
            {
                this.PrintObjects = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the paper used by the sheets.
        /// </summary>
        [DefaultValue((string)null)]
        [FpDescription("PrintInfo.PaperSize")]
        public System.Drawing.Printing.PaperSize PaperSize
        {
            get
            {
                // Attached with a concrete sheet size: the default printer's matching PaperSize is
                // looked up, cached into CurrentPaperSize and returned. The result can be null if
                // that printer lacks the size. Otherwise the cached field is returned.
                if (sheet != null && ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PaperSize != GrapeCity.Spreadsheet.Printing.PaperSize.Default)
                {
                    var psize = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PaperSize;
                    if (psize != GrapeCity.Spreadsheet.Printing.PaperSize.Unknown && psize != GrapeCity.Spreadsheet.Printing.PaperSize.Default)
                    {
                        return CurrentPaperSize = GetSystemPaperSize(((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PaperSize);
                    }
                }
                return CurrentPaperSize;

            }
            set
            {
                // Null becomes Unknown on the sheet; other sizes are mapped by PaperKind through
                // ToSpreadPaperSize.
                if (sheet != null)
                {
                    var ps = ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup;
                    ps.PaperSize = value == null ? GrapeCity.Spreadsheet.Printing.PaperSize.Unknown : ToSpreadPaperSize(value);
                }
                this.CurrentPaperSize = value;
            }
        }

        /// <summary>
        /// Gets the system paper size matching the specified sheet paper size.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static System.Drawing.Printing.PaperSize GetSystemPaperSize(GrapeCity.Spreadsheet.Printing.PaperSize paperSize)
        {
            // Returns null for sheet paper sizes without a PaperKind mapping, and for sizes the
            // default printer does not list.
            System.Drawing.Printing.PaperSize psize = null;
            ConvertPaperSize(ref paperSize, ref psize, true);
            return psize;
        }

        private GrapeCity.Spreadsheet.Printing.PaperSize ToSpreadPaperSize(System.Drawing.Printing.PaperSize a)
        {
            // Starts from Default, so PaperKind values that ConvertPaperSize does not list come
            // back as Default.
            GrapeCity.Spreadsheet.Printing.PaperSize psize = GrapeCity.Spreadsheet.Printing.PaperSize.Default;
            ConvertPaperSize(ref psize, ref a, false);
            return psize;
        }

        /// <summary>
        /// Maps a sheet paper size to PaperKind. Default maps to Custom, and values without a case
        /// return false with an out value of -1.
        /// </summary>
        private static bool TryGetPaperKind(GrapeCity.Spreadsheet.Printing.PaperSize a, out PaperKind b)
        {
            switch (a)
            {
                case GrapeCity.Spreadsheet.Printing.PaperSize.Paper10x14:
                    b = PaperKind.Standard10x14;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Paper11x17:
                    b = PaperKind.Standard11x17;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.A3:
                    b = PaperKind.A3;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.A4:
                    b = PaperKind.A4;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.A4Small:
                    b = PaperKind.A4Small;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.A5:
                    b = PaperKind.A5;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.B4:
                    b = PaperKind.B4;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.B5:
                    b = PaperKind.B5;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Csheet:
                    b = PaperKind.CSheet;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Dsheet:
                    b = PaperKind.DSheet;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Envelope10:
                    b = PaperKind.Number10Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Envelope11:
                    b = PaperKind.Number11Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Envelope12:
                    b = PaperKind.Number12Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Envelope14:
                    b = PaperKind.Number14Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Envelope9:
                    b = PaperKind.Number9Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeB4:
                    b = PaperKind.B4Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeB5:
                    b = PaperKind.B5Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeB6:
                    b = PaperKind.B6Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeC3:
                    b = PaperKind.C3Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeC4:
                    b = PaperKind.C4Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeC5:
                    b = PaperKind.C5Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeC6:
                    b = PaperKind.C6Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeC65:
                    b = PaperKind.C65Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeDL:
                    b = PaperKind.DLEnvelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeItaly:
                    b = PaperKind.ItalyEnvelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeMonarch:
                    b = PaperKind.MonarchEnvelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopePersonal:
                    b = PaperKind.PersonalEnvelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Esheet:
                    b = PaperKind.ESheet;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Executive:
                    b = PaperKind.Executive;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.FanfoldLegalGerman:
                    b = PaperKind.GermanLegalFanfold;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.FanfoldStdGerman:
                    b = PaperKind.GermanStandardFanfold;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.FanfoldUS:
                    b = PaperKind.USStandardFanfold;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Folio:
                    b = PaperKind.Folio;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Ledger:
                    b = PaperKind.Ledger;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Legal:
                    b = PaperKind.Legal;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Letter:
                    b = PaperKind.Letter;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.LetterSmall:
                    b = PaperKind.LetterSmall;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Note:
                    b = PaperKind.Note;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Quarto:
                    b = PaperKind.Quarto;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Statement:
                    b = PaperKind.Statement;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Tabloid:
                    b = PaperKind.Tabloid;
                    break;
                // Default maps to Custom here, and Custom maps back to Default in
                // ConvertPaperSize, so that pair round-trips.
                case GrapeCity.Spreadsheet.Printing.PaperSize.Default:
                    b = PaperKind.Custom;
                    break;
                default:
                    b = (PaperKind)(-1);
                    return false;
            }
            return true;
        }

        private static System.Drawing.Printing.PaperSize FindPaperSize(PaperKind a)
        {
            // Searches the default printer's paper list and returns a new PaperSize copying the
            // first match's name, size and raw kind, or null when no entry has that kind.
            var paperSizeCollection = new PrinterSettings().PaperSizes;
            System.Drawing.Printing.PaperSize psize = null;
            foreach (System.Drawing.Printing.PaperSize paperSizeEntry in paperSizeCollection)
            {
                if (paperSizeEntry.Kind == a)
                {
                    psize = new System.Drawing.Printing.PaperSize(paperSizeEntry.PaperName, paperSizeEntry.Width, paperSizeEntry.Height);
                    psize.RawKind = paperSizeEntry.RawKind;
                    return psize;
                }
            }
            return psize;
        }

        /// <summary>
        /// One helper for both directions. With c true it fills b from a; with c false it fills a
        /// from b.Kind. Both are ref so the caller's variables receive the result, and b must be
        /// non-null when c is false.
        /// </summary>
        private static void ConvertPaperSize(ref GrapeCity.Spreadsheet.Printing.PaperSize a, ref System.Drawing.Printing.PaperSize b, bool c = false)
        {
            if (c)
            {
                PaperKind paperKind;
                if (TryGetPaperKind(a, out paperKind))
                {
                    b = FindPaperSize(paperKind);
                }
            }
            else
            {
                // The PaperKind decides the mapping; the paper's name and dimensions play no part.
                switch (b.Kind)
                {
                    case PaperKind.Standard10x14:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Paper10x14;
                        break;
                    case PaperKind.Standard11x17:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Paper11x17;
                        break;
                    case PaperKind.A3:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.A3;
                        break;
                    case PaperKind.A4:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.A4;
                        break;
                    case PaperKind.A4Small:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.A4Small;
                        break;
                    case PaperKind.A5:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.A5;
                        break;
                    case PaperKind.B4:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.B4;
                        break;
                    case PaperKind.B5:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.B5;
                        break;
                    case PaperKind.CSheet:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Csheet;
                        break;
                    case PaperKind.DSheet:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Dsheet;
                        break;
                    case PaperKind.Number10Envelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Envelope10;
                        break;
                    case PaperKind.Number11Envelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Envelope11;
                        break;
                    case PaperKind.Number12Envelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Envelope12;
                        break;
                    case PaperKind.Number14Envelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Envelope14;
                        break;
                    case PaperKind.Number9Envelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Envelope9;
                        break;
                    case PaperKind.B4Envelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeB4;
                        break;
                    case PaperKind.B5Envelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeB5;
                        break;
                    case PaperKind.B6Envelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeB6;
                        break;
                    case PaperKind.C3Envelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeC3;
                        break;
                    case PaperKind.C4Envelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeC4;
                        break;
                    case PaperKind.C5Envelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeC5;
                        break;
                    case PaperKind.C6Envelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeC6;
                        break;
                    case PaperKind.C65Envelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeC65;
                        break;
                    case PaperKind.DLEnvelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeDL;
                        break;
                    case PaperKind.ItalyEnvelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeItaly;
                        break;
                    case PaperKind.MonarchEnvelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopeMonarch;
                        break;
                    case PaperKind.PersonalEnvelope:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.EnvelopePersonal;
                        break;
                    case PaperKind.ESheet:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Esheet;
                        break;
                    case PaperKind.Executive:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Executive;
                        break;
                    case PaperKind.GermanLegalFanfold:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.FanfoldLegalGerman;
                        break;
                    case PaperKind.GermanStandardFanfold:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.FanfoldStdGerman;
                        break;
                    case PaperKind.USStandardFanfold:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.FanfoldUS;
                        break;
                    case PaperKind.Folio:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Folio;
                        break;
                    case PaperKind.Ledger:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Ledger;
                        break;
                    case PaperKind.Legal:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Legal;
                        break;
                    case PaperKind.Letter:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Letter;
                        break;
                    case PaperKind.LetterSmall:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.LetterSmall;
                        break;
                    case PaperKind.Note:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Note;
                        break;
                    case PaperKind.Quarto:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Quarto;
                        break;
                    case PaperKind.Statement:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Statement;
                        break;
                    case PaperKind.Tabloid:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Tabloid;
                        break;
                    case PaperKind.Custom:
                        a = GrapeCity.Spreadsheet.Printing.PaperSize.Default;
                        break;
                    // Unlisted kinds leave a at the caller's starting value.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the paper source tray for the print job.
        /// </summary>
        [DefaultValue((string)null)]
        [FpDescription("PrintInfo.PaperSource")]
        public System.Drawing.Printing.PaperSource PaperSource
        {
            get
            {
                // Plain field access; nothing here applies it to a printer or sheet.
                return this.CurrentPaperSource;
            }
            set
            {
                this.CurrentPaperSource = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the export result will to be pdf file.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.PrintToPdf")]
        public bool PrintToPdf
        {
            get
            {
                return this.printToPdf;
            }
            set
            {
                this.printToPdf = value;
            }
        }

        /// <summary>
        /// Gets or sets the filename of the pdf file.
        /// </summary>
        [DefaultValue("")]
        [FpDescription("PrintInfo.PdfFileName")]
        public string PdfFileName
        {
            get
            {
                return this.pdfFileName;
            }
            set
            {
                this.pdfFileName = value;
            }
        }

        /// <summary>
        /// Gets or sets the pdf stream for exporting the spreadsheet. 
        /// </summary>
        [DefaultValue((string)null)]
        [FpDescription("PrintInfo.PdfStream")]
        public System.IO.Stream PdfStream
        {
            get
            {
                return this.pdfStream;
            }
            set
            {
                this.pdfStream = value;
            }
        }

        /// <summary>
        /// Gets or sets the desired operation mode as it relates to the PDF file contents.
        /// </summary>
        [DefaultValue(PdfWriteTo.File)]
        [FpDescription("PrintInfo.PdfWriteTo")]
        public PdfWriteTo PdfWriteTo
        {
            get
            {
                return this.pdfWriteTo;
            }
            set
            {
                this.pdfWriteTo = value;
            }
        }

        /// <summary>
        /// Gets or sets the desired operation mode as it relates to the existing PDF file contents.
        /// </summary>
        [DefaultValue(PdfWriteMode.New)]
        [FpDescription("PrintInfo.PdfWriteMode")]
        public PdfWriteMode PdfWriteMode
        {
            get
            {
                return this.pdfWriteMode;
            }
            set
            {
                this.pdfWriteMode = value;
            }
        }

        /// <summary>
        /// Returns a String that represents the current Object.
        /// </summary>
        /// <returns>String that represents the current Object.</returns>
        public override string ToString()
        {
            return null;
        }

        #endregion

        #region ISerializable and ISerializeSupport Members

        /// <summary>
        /// Writes one element per setting, mostly through properties so an attached sheet's values
        /// are saved. Rules, margin and paper size are written only when their ShouldSerialize
        /// checks pass, and each color or image array only when non-empty. Always returns true.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            Serializer.SerializeString(this.AbortMessage, "AbortMessage", writer);
            Serializer.SerializeString(this.Printer, "Printer", writer);
            Serializer.SerializeString(this.JobName, "JobName", writer);
            Serializer.SerializeString(this.FirstHeader, "FirstHeader", writer);
            Serializer.SerializeString(this.EvenHeader, "EvenHeader", writer);
            Serializer.SerializeString(this.Header, "Header", writer);
            Serializer.SerializeString(this.FirstFooter, "FirstFooter", writer);
            Serializer.SerializeString(this.EvenFooter, "EvenFooter", writer);
            Serializer.SerializeString(this.Footer, "Footer", writer);
            // Numbers and booleans use invariant culture so the XML reads back the same on any
            // locale.
            writer.WriteElementString("ZoomFactor", this.ZoomFactor.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("FirstPageNumber", this.FirstPageNumber.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.Orientation, "Orientation", writer);
            Serializer.SerializeEnum(this.PrintType, "PrintType", writer);
            Serializer.SerializeEnum(this.PageOrder, "PageOrder", writer);
            writer.WriteElementString("BestFitCols", this.BestFitCols.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("BestFitRows", this.BestFitRows.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("BestFitWithSpan", this.BestFitWithSpan.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("PageStart", this.PageStart.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("PageEnd", this.PageEnd.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("ColStart", this.ColStart.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("ColEnd", this.ColEnd.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("RowStart", this.RowStart.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("RowEnd", this.RowEnd.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Preview", this.Preview.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("ShowBorder", this.ShowBorder.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("ShowGrid", this.ShowGrid.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("ShowColor", this.ShowColor.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("ShowShadows", this.ShowShadows.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.ShowColumnHeader, "ShowColumnHeader", writer);
            Serializer.SerializeEnum(this.ShowRowHeader, "ShowRowHeader", writer);
            Serializer.SerializeEnum(this.ShowColumnFooter, "ShowColumnFooter", writer);
            writer.WriteElementString("ShowColumnFooterEachPage", this.ShowColumnFooterEachPage.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("ShowTitle", this.ShowTitle.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("ShowSubtitle", this.ShowSubtitle.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Duplex", this.Duplex.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Copies", this.Copies.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("EnhancePreview", this.EnhancePreview.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("ShowPageSetupButton", this.ShowPageSetupButton.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("ShowPrintDialog", this.ShowPrintDialog.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("UseMax", this.UseMax.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("UseSmartPrint", this.UseSmartPrint.ToString(CultureInfo.InvariantCulture));

            // Default rules are not written. Custom rules go out as a flat run of SmartPrintRule
            // elements, or as one SmartPrintRules element when the collection is null or empty.
            if (this.ShouldSerializeSmartPrintRules())
            {
                if (this.smartPrintRules == null || this.smartPrintRules.Count <= 0)
                    Serializer.SerializeObject(this.smartPrintRules, "SmartPrintRules", writer, Assembly.GetExecutingAssembly());
                else
                {
                    foreach (FarPoint.Win.Spread.SmartPrintRule sp in this.smartPrintRules)
                    {
                        Serializer.SerializeObject(sp, "SmartPrintRule", writer, Assembly.GetExecutingAssembly());
                    }
                }
            }
            // The margin writes its own content inside a Margin element, and only when it differs
            // from PrintMargin's defaults.
            if (this.ShouldSerializeMargin())
            {
                writer.WriteStartElement("Margin");
                ((ISerializeSupport)(this.Margin)).Serialize(writer);
                writer.WriteEndElement();
            }
            writer.WriteElementString("Opacity", this.Opacity.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.PrintNotes, "PrintNotes", writer);
            // An attached sheet with a concrete size writes only its enum name as KindGc.
            // Otherwise the detached size's height, raw kind, name and width are written, and the
            // reader turns KindGc into a 0x0 marker size.
            if (this.ShouldSerializePaperSize())
            {
                // Reads the field directly, so no printer lookup happens here.
                System.Drawing.Printing.PaperSize paper = this.CurrentPaperSize;
                writer.WriteStartElement("PaperSize");
                if (sheet != null && ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PaperSize != GrapeCity.Spreadsheet.Printing.PaperSize.Unknown && ((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PaperSize != GrapeCity.Spreadsheet.Printing.PaperSize.Default)
                {
                    Serializer.SerializeEnum(((GrapeCity.Spreadsheet.Worksheet)sheet).PageSetup.PaperSize, "KindGc", writer);
                }
                else if (paper != null)
                {
                    writer.WriteElementString("Height", (paper.Height).ToString(CultureInfo.InvariantCulture));
                    writer.WriteElementString("RawKind", paper.RawKind.ToString(CultureInfo.InvariantCulture));
                    writer.WriteElementString("PaperName", paper.PaperName);
                    writer.WriteElementString("Width", (paper.Width).ToString(CultureInfo.InvariantCulture));
                }
                writer.WriteEndElement();

            }
            writer.WriteElementString("PrintShapes", this.PrintShapes.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.Centering, "Centering", writer);
            // Each color array is written as a list of ColorItem elements, in array order.
            if (this.firstColors != null && this.firstColors.Length != 0)
            {
                Color[] colorItems = this.firstColors;
                writer.WriteStartElement("FirstColors");
                for (int i = 0; i < colorItems.Length; i++)
                {
                    Serializer.SerializeColor(colorItems[i], "ColorItem", writer);
                }
                writer.WriteEndElement();
            }
            if (this.evenColors != null && this.evenColors.Length != 0)
            {
                Color[] colorItems = this.evenColors;
                writer.WriteStartElement("EvenColors");
                for (int i = 0; i < colorItems.Length; i++)
                {
                    Serializer.SerializeColor(colorItems[i], "ColorItem", writer);
                }
                writer.WriteEndElement();
            }
            if (this.colors != null && this.colors.Length != 0)
            {
                Color[] colorItems = this.colors;
                writer.WriteStartElement("Colors");
                for (int i = 0; i < colorItems.Length; i++)
                {
                    Serializer.SerializeColor(colorItems[i], "ColorItem", writer);
                }
                writer.WriteEndElement();
            }
            // Each image array becomes a list of ImagesItem elements, one per entry, in array
            // order.
            if (this.firstImages != null && this.firstImages.Length != 0)
            {
                Image[] imageItems = this.firstImages;
                writer.WriteStartElement("FirstImages");
                for (int i = 0; i < imageItems.Length; i++)
                {
                    Serializer.SerializeImage(imageItems[i], "ImagesItem", writer);
                }
                writer.WriteEndElement();
            }
            if (this.evenImages != null && this.evenImages.Length != 0)
            {
                Image[] imageItems = this.evenImages;
                writer.WriteStartElement("EvenImages");
                for (int i = 0; i < imageItems.Length; i++)
                {
                    Serializer.SerializeImage(imageItems[i], "ImagesItem", writer);
                }
                writer.WriteEndElement();
            }
            if (this.images != null && this.images.Length != 0)
            {
                Image[] imageItems = this.images;
                writer.WriteStartElement("Images");
                for (int i = 0; i < imageItems.Length; i++)
                {
                    Serializer.SerializeImage(imageItems[i], "ImagesItem", writer);
                }
                writer.WriteEndElement();
            }
            // These four values are read through their properties, so an attached sheet's
            // print-title range is what gets saved.
            writer.WriteElementString("RepeatColStart", this.RepeatColStart.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("RepeatColEnd", this.RepeatColEnd.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("RepeatRowStart", this.RepeatRowStart.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("RepeatRowEnd", this.RepeatRowEnd.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("SmartPrintPagesTall", this.SmartPrintPagesTall.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("SmartPrintPagesWide", this.SmartPrintPagesWide.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("HeaderHeight", this.HeaderHeight.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("FooterHeight", this.FooterHeight.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("PdfFileName", this.PdfFileName);
            writer.WriteElementString("PrintToPdf", this.PrintToPdf.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("PdfWriteMode", ((int)this.PdfWriteMode).ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("PdfWriteTo", ((int)this.PdfWriteTo).ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("OutlineBorderClipped ", this.outlineBorderClipped.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Collated ", this.collated.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("OddAndEvenPagesHeaderFooter", this.OddAndEvenPagesHeaderFooter.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("DifferentFirstPageHeaderFooter", this.DifferentFirstPageHeaderFooter.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("ScaleWithDocHeaderFooter", this.ScaleWithDocHeaderFooter.ToString(CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>
        /// Streaming state machine. An element start sets an "in" flag (string and nested elements
        /// are read at once), the next text node is stored by the first set flag, and the end
        /// element clears it. Values go through setters, so an attached sheet receives them as they
        /// are read. Arrays are converted after the loop.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            // Turned off after a nested rule or margin has been read, so the next pass handles the
            // current node without advancing the reader first.
            bool readNext = true;
            bool inZoomFactor = false, inFirstPageNumber = false, inOrientation = false, inPrintType = false, inPageOrder = false;
            bool inBestFitCols = false, inBestFitRows = false, inBestFitWithSpan = false, inPageStart = false, inPageEnd = false;
            bool inColStart = false, inColEnd = false, inRowStart = false, inRowEnd = false;
            bool inScaleWithDocHeaderFooter = false, inOddAndEvenPagesHeaderFooter = false, inDifferentFirstPageHeaderFooter = false;
            bool inPreview = false, inShowBorder = false, inShowGrid = false, inShowColor = false, inShowShadows = false;
            bool inShowColumnHeaders = false, inShowRowHeaders = false, inShowPrintDialog = false, inUseMax = false, inUseSmartPrint = false;
            bool firstRule = true;
            bool inOpacity = false, inPrintNotes = false, inPaperSize = false, inPaperHeight = false, inPaperName = false, inPaperWidth = false;
            int paperHeight = 0, paperWidth = 0;
            bool inRawKind = false;
            int rawKind = -1;
            string paperName = null;
            bool inPrintShapes = false, inFirstColors = false, inEvenColors = false, inColors = false;
            bool inFirstColorItem = false, inEvenColorItem = false, inColorItem = false;
            bool inFirstImages = false, inEvenImages = false, inImages = false;
            bool inFirstImageItem = false, inEvenImageItem = false, inImageItem = false;
            bool inRepeatColStart = false, inRepeatColEnd = false, inRepeatRowStart = false, inRepeatRowEnd = false;
            bool inCentering = false, inPagesTall = false, inPagesWide = false;
            ArrayList firstColorList = new ArrayList();
            ArrayList firstImageList = new ArrayList();
            ArrayList evenColorList = new ArrayList();
            ArrayList evenImageList = new ArrayList();
            ArrayList colorList = new ArrayList();
            ArrayList imageList = new ArrayList();
            bool inHeaderHeight = false, inFooterHeight = false, inPdfFileName = false, inPrintToPdf = false;
            bool inPdfWriteMode = false, inPdfWriteTo = false;
            bool inShowColumnHeader = false, inShowRowHeader = false, inShowColumnFooter = false, inShowColumnFooterEachPage = false;
            bool inShowTitle = false, inShowSubtitle = false, inDuplex = false, inCopies = false;
            bool inEnhancePreview = false, inShowPageSetupButton = false, inOutlineBorderClipped = false, inCollated = false;
            bool inKindGc = false;
            // Unknown means no KindGc element was seen inside PaperSize.
            GrapeCity.Spreadsheet.Printing.PaperSize paperKind = GrapeCity.Spreadsheet.Printing.PaperSize.Unknown;
            while (true)
            {
                if (readNext)
                {
                    // The loop ends only when the reader has no more nodes; there is no check for
                    // an enclosing element's end.
                    if (!reader.Read())
                        break;
                }
                else
                {
                    readNext = true;
                }

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // String values are read in one step by the helper, so they need no flag.
                        if (reader.Name.Equals("AbortMessage")) { this.AbortMessage = Serializer.DeserializeString(reader); continue; }
                        if (reader.Name.Equals("Printer")) { this.Printer = Serializer.DeserializeString(reader); continue; }
                        if (reader.Name.Equals("JobName")) { this.JobName = Serializer.DeserializeString(reader); continue; }
                        if (reader.Name.Equals("FirstHeader")) { this.FirstHeader = Serializer.DeserializeString(reader); continue; }
                        if (reader.Name.Equals("EvenHeader")) { this.EvenHeader = Serializer.DeserializeString(reader); continue; }
                        if (reader.Name.Equals("Header")) { this.Header = Serializer.DeserializeString(reader); continue; }
                        if (reader.Name.Equals("FirstFooter")) { this.FirstFooter = Serializer.DeserializeString(reader); continue; }
                        if (reader.Name.Equals("EvenFooter")) { this.EvenFooter = Serializer.DeserializeString(reader); continue; }
                        if (reader.Name.Equals("Footer")) { this.Footer = Serializer.DeserializeString(reader); continue; }
                        if (reader.Name.Equals("ZoomFactor")) { inZoomFactor = true; continue; }
                        if (reader.Name.Equals("FirstPageNumber")) { inFirstPageNumber = true; continue; }
                        if (reader.Name.Equals("Orientation")) { inOrientation = true; continue; }
                        if (reader.Name.Equals("PrintType")) { inPrintType = true; continue; }
                        if (reader.Name.Equals("PageOrder")) { inPageOrder = true; continue; }
                        if (reader.Name.Equals("BestFitCols")) { inBestFitCols = true; continue; }
                        if (reader.Name.Equals("BestFitRows")) { inBestFitRows = true; continue; }
                        if (reader.Name.Equals("BestFitWithSpan")) { inBestFitWithSpan = true; continue; }
                        if (reader.Name.Equals("PageStart")) { inPageStart = true; continue; }
                        if (reader.Name.Equals("PageEnd")) { inPageEnd = true; continue; }
                        if (reader.Name.Equals("ColStart")) { inColStart = true; continue; }
                        if (reader.Name.Equals("ColEnd")) { inColEnd = true; continue; }
                        if (reader.Name.Equals("RowStart")) { inRowStart = true; continue; }
                        if (reader.Name.Equals("RowEnd")) { inRowEnd = true; continue; }
                        if (reader.Name.Equals("Preview")) { inPreview = true; continue; }
                        if (reader.Name.Equals("ShowBorder")) { inShowBorder = true; continue; }
                        if (reader.Name.Equals("ShowGrid")) { inShowGrid = true; continue; }
                        if (reader.Name.Equals("ShowColor")) { inShowColor = true; continue; }
                        if (reader.Name.Equals("ShowShadows")) { inShowShadows = true; continue; }
                        if (reader.Name.Equals("DifferentFirstPageHeaderFooter")) { inDifferentFirstPageHeaderFooter = true; continue; }
                        if (reader.Name.Equals("OddAndEvenPagesHeaderFooter")) { inOddAndEvenPagesHeaderFooter = true; continue; }
                        if (reader.Name.Equals("ScaleWithDocHeaderFooter")) { inScaleWithDocHeaderFooter = true; continue; }
                        if (reader.Name.Equals("ShowColumnHeader")) { inShowColumnHeader = true; continue; }
                        if (reader.Name.Equals("ShowColumnHeaders")) { inShowColumnHeaders = true; continue; }
                        if (reader.Name.Equals("ShowRowHeader")) { inShowRowHeader = true; continue; }
                        if (reader.Name.Equals("ShowColumnFooter")) { inShowColumnFooter = true; continue; }
                        if (reader.Name.Equals("ShowColumnFooterEachPage")) { inShowColumnFooterEachPage = true; continue; }
                        if (reader.Name.Equals("ShowTitle")) { inShowTitle = true; continue; }
                        if (reader.Name.Equals("Duplex")) { inDuplex = true; continue; }
                        if (reader.Name.Equals("Copies")) { inCopies = true; continue; }
                        if (reader.Name.Equals("EnhancePreview")) { inEnhancePreview = true; continue; }
                        if (reader.Name.Equals("ShowPageSetupButton")) { inShowPageSetupButton = true; continue; }
                        if (reader.Name.Equals("ShowSubtitle")) { inShowSubtitle = true; continue; }
                        if (reader.Name.Equals("ShowRowHeaders")) { inShowRowHeaders = true; continue; }
                        if (reader.Name.Equals("ShowPrintDialog")) { inShowPrintDialog = true; continue; }
                        if (reader.Name.Equals("UseMax")) { inUseMax = true; continue; }
                        if (reader.Name.Equals("UseSmartPrint")) { inUseSmartPrint = true; continue; }
                        if (reader.Name.Equals("Opacity")) { inOpacity = true; continue; }
                        if (reader.Name.Equals("PrintNotes")) { inPrintNotes = true; continue; }
                        if (reader.Name.Equals("PaperSize")) { inPaperSize = true; continue; }
                        // Height, PaperName, Width, RawKind and KindGc count only inside
                        // PaperSize. Elements with those names elsewhere fall through and are
                        // ignored.
                        if (inPaperSize && reader.Name.Equals("Height")) { inPaperHeight = true; continue; }
                        if (inPaperSize && reader.Name.Equals("PaperName")) { inPaperName = true; continue; }
                        if (inPaperSize && reader.Name.Equals("Width")) { inPaperWidth = true; continue; }
                        if (inPaperSize && reader.Name.Equals("RawKind")) { inRawKind = true; continue; }
                        if (inPaperSize && reader.Name.Equals("KindGc")) { inKindGc = true; continue; }
                        if (reader.Name.Equals("PrintShapes")) { inPrintShapes = true; continue; }
                        if (reader.Name.Equals("SmartPrintPagesTall")) { inPagesTall = true; continue; }
                        if (reader.Name.Equals("SmartPrintPagesWide")) { inPagesWide = true; continue; }
                        if (reader.Name.Equals("Centering")) { inCentering = true; continue; }
                        if (reader.Name.Equals("RepeatColStart")) { inRepeatColStart = true; continue; }
                        if (reader.Name.Equals("RepeatColEnd")) { inRepeatColEnd = true; continue; }
                        if (reader.Name.Equals("RepeatRowStart")) { inRepeatRowStart = true; continue; }
                        if (reader.Name.Equals("RepeatRowEnd")) { inRepeatRowEnd = true; continue; }
                        // Opening an image list clears its buffer, so if the same list appears
                        // twice only the last one is kept.
                        if (reader.Name.Equals("FirstImages"))
                        {
                            inFirstImages = true;
                            firstImageList.Clear();
                            continue;
                        }
                        if (reader.Name.Equals("EvenImages"))
                        {
                            inEvenImages = true;
                            evenImageList.Clear();
                            continue;
                        }
                        if (reader.Name.Equals("Images"))
                        {
                            inImages = true;
                            imageList.Clear();
                            continue;
                        }
                        // An empty ImagesItem has no text and no end element, so its flag stays
                        // set. When the next item has content, one empty string is added first in
                        // place of the empty item.
                        if (inFirstImages && reader.Name.Equals("ImagesItem"))
                        {
                            if (inFirstImageItem && !reader.IsEmptyElement)
                                firstImageList.Add("");
                            else
                                inFirstImageItem = true;
                            continue;
                        }
                        if (inEvenImages && reader.Name.Equals("ImagesItem"))
                        {
                            if (inEvenImageItem && !reader.IsEmptyElement)
                                evenImageList.Add("");
                            else
                                inEvenImageItem = true;
                            continue;
                        }
                        if (inImages && reader.Name.Equals("ImagesItem"))
                        {
                            if (inImageItem && !reader.IsEmptyElement)
                                imageList.Add("");
                            else
                                inImageItem = true;
                            continue;
                        }
                        if (reader.Name.Equals("FirstColors"))
                        {
                            inFirstColors = true;
                            firstColorList.Clear();
                            continue;
                        }
                        if (reader.Name.Equals("EvenColors"))
                        {
                            inEvenColors = true;
                            evenColorList.Clear();
                            continue;
                        }
                        if (reader.Name.Equals("Colors"))
                        {
                            inColors = true;
                            colorList.Clear();
                            continue;
                        }
                        // Same flag handling as the image items, but the placeholder added is
                        // Color.Empty.
                        if (inFirstColors && reader.Name.Equals("ColorItem"))
                        {
                            if (inFirstColorItem && !reader.IsEmptyElement)
                                firstColorList.Add(Color.Empty);
                            else
                                inFirstColorItem = true;
                            continue;
                        }
                        if (inEvenColors && reader.Name.Equals("ColorItem"))
                        {
                            if (inEvenColorItem && !reader.IsEmptyElement)
                                evenColorList.Add(Color.Empty);
                            else
                                inEvenColorItem = true;
                            continue;
                        }
                        if (inColors && reader.Name.Equals("ColorItem"))
                        {
                            if (inColorItem && !reader.IsEmptyElement)
                                colorList.Add(Color.Empty);
                            else
                                inColorItem = true;
                            continue;
                        }
                        if (reader.Name.Equals("HeaderHeight")) { inHeaderHeight = true; continue; }
                        if (reader.Name.Equals("FooterHeight")) { inFooterHeight = true; continue; }
                        // An empty PdfFileName element sets no flag, so the file name keeps its
                        // previous value instead of becoming empty.
                        if (reader.Name.Equals("PdfFileName"))
                        {
                            if (reader.IsEmptyElement)
                            {
                                continue;
                            }
                            inPdfFileName = true;
                            continue;
                        }
                        if (reader.Name.Equals("PrintToPdf")) { inPrintToPdf = true; continue; }
                        if (reader.Name.Equals("PdfWriteMode")) { inPdfWriteMode = true; continue; }
                        if (reader.Name.Equals("PdfWriteTo")) { inPdfWriteTo = true; continue; }
                        // The first SmartPrintRule element clears the current rules, defaults
                        // included, so saved rules replace rather than extend them. A null result
                        // from the helper is skipped.
                        if (reader.Name.Equals("SmartPrintRule"))
                        {
                            if (firstRule)
                            {
                                this.smartPrintRules.Clear();
                                firstRule = false;
                            }
                            FarPoint.Win.Spread.SmartPrintRule sp = (FarPoint.Win.Spread.SmartPrintRule)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.SmartPrintRule));
                            if (sp != null)
                                this.smartPrintRules.Add(sp);
                            readNext = false;
                            continue;
                        }
                        // Replaces the collection object with whatever the helper returns for a
                        // SmartPrintRules element.
                        if (reader.Name.Equals("SmartPrintRules"))
                        {
                            FarPoint.Win.Spread.SmartPrintRulesCollection spc = (FarPoint.Win.Spread.SmartPrintRulesCollection)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.SmartPrintRulesCollection));
                            this.smartPrintRules = spc;
                            continue;
                        }
                        // The margin reads its own subtree, then goes back through the Margin
                        // setter, so an attached sheet gets the loaded values.
                        if (reader.Name.Equals("Margin"))
                        {
                            ((ISerializeSupport)(this.margin)).Deserialize(Serializer.ExtractNode(reader));
                            this.Margin = this.margin;
                            readNext = false;
                            continue;
                        }
                        if (reader.Name.Equals("OutlineBorderClipped")) { inOutlineBorderClipped = true; continue; }
                        if (reader.Name.Equals("Collated"))
                            inCollated = true;
                        continue;
                    // At most one value flag is expected to be set outside the paper, image and
                    // color containers; the first set flag in the chain receives the text.
                    case XmlNodeType.Text:
                        // Booleans are lower-cased first because bool.ToString wrote "True" or
                        // "False", and XmlConvert.ToBoolean accepts only lower-case "true" and
                        // "false" (or 1 and 0). Numbers are parsed invariantly, and Copies is read
                        // as an unsigned 32-bit value before narrowing to short.
                        if (inZoomFactor)
                            this.ZoomFactor = XmlConvert.ToSingle(reader.Value);
                        else if (inFirstPageNumber)
                            this.FirstPageNumber = XmlConvert.ToInt32(reader.Value);
                        else if (inOrientation)
                            this.Orientation = (PrintOrientation)Serializer.DeserializeEnumValue(reader.Value, typeof(PrintOrientation));
                        else if (inPrintType)
                            this.PrintType = (PrintType)Serializer.DeserializeEnumValue(reader.Value, typeof(PrintType));
                        else if (inPageOrder)
                            this.PageOrder = (PrintPageOrder)Serializer.DeserializeEnumValue(reader.Value, typeof(PrintPageOrder));
                        else if (inBestFitCols)
                            this.BestFitCols = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inBestFitRows)
                            this.BestFitRows = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inBestFitWithSpan)
                            this.BestFitWithSpan = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inPageStart)
                            this.PageStart = XmlConvert.ToInt32(reader.Value);
                        else if (inPageEnd)
                            this.PageEnd = XmlConvert.ToInt32(reader.Value);
                        else if (inColStart)
                            this.ColStart = XmlConvert.ToInt32(reader.Value);
                        else if (inColEnd)
                            this.ColEnd = XmlConvert.ToInt32(reader.Value);
                        else if (inRowStart)
                            this.RowStart = XmlConvert.ToInt32(reader.Value);
                        else if (inRowEnd)
                            this.RowEnd = XmlConvert.ToInt32(reader.Value);
                        else if (inPreview)
                            this.Preview = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inShowBorder)
                            this.ShowBorder = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inShowGrid)
                            this.ShowGrid = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inShowColor)
                            this.ShowColor = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inShowShadows)
                            this.ShowShadows = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inScaleWithDocHeaderFooter)
                            this.ScaleWithDocHeaderFooter = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inOddAndEvenPagesHeaderFooter)
                            this.OddAndEvenPagesHeaderFooter = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inDifferentFirstPageHeaderFooter)
                            this.DifferentFirstPageHeaderFooter = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inShowColumnHeaders)
                            this.ShowColumnHeader = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture)) ? PrintHeader.Show : PrintHeader.Hide;
                        else if (inShowRowHeaders)
                            this.ShowRowHeader = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture)) ? PrintHeader.Show : PrintHeader.Hide;
                        else if (inShowPrintDialog)
                            this.ShowPrintDialog = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inUseMax)
                            this.UseMax = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inUseSmartPrint)
                            this.UseSmartPrint = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inOpacity)
                            this.Opacity = XmlConvert.ToInt32(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inPrintNotes)
                            this.PrintNotes = (PrintNotes)Serializer.DeserializeEnumValue(reader.Value, typeof(PrintNotes));
                        else if (inPaperHeight)
                            paperHeight = XmlConvert.ToInt32(reader.Value);
                        else if (inPaperName)
                            paperName = reader.Value;
                        else if (inPaperWidth)
                            paperWidth = XmlConvert.ToInt32(reader.Value);
                        else if (inPaperSize && inRawKind)
                            rawKind = XmlConvert.ToInt32(reader.Value);
                        else if (inPaperSize && inKindGc)
                            paperKind = (GrapeCity.Spreadsheet.Printing.PaperSize)Serializer.DeserializeEnumValue(reader.Value, typeof(GrapeCity.Spreadsheet.Printing.PaperSize));
                        else if (inPrintShapes)
                            this.PrintShapes = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inPagesTall)
                            this.SmartPrintPagesTall = XmlConvert.ToInt32(reader.Value);
                        else if (inPagesWide)
                            this.SmartPrintPagesWide = XmlConvert.ToInt32(reader.Value);
                        else if (inCentering)
                            this.Centering = (Centering)Serializer.DeserializeEnumValue(reader.Value, typeof(Centering));
                        else if (inRepeatColStart)
                            this.RepeatColStart = XmlConvert.ToInt32(reader.Value);
                        else if (inRepeatColEnd)
                            this.RepeatColEnd = XmlConvert.ToInt32(reader.Value);
                        else if (inRepeatRowStart)
                            this.RepeatRowStart = XmlConvert.ToInt32(reader.Value);
                        else if (inRepeatRowEnd)
                            this.RepeatRowEnd = XmlConvert.ToInt32(reader.Value);
                        else if (inFirstImageItem)
                            firstImageList.Add(reader.Value);
                        else if (inEvenImageItem)
                            evenImageList.Add(reader.Value);
                        else if (inImageItem)
                            imageList.Add(reader.Value);
                        else if (inFirstColorItem)
                            firstColorList.Add(reader.Value);
                        else if (inEvenColorItem)
                            evenColorList.Add(reader.Value);
                        else if (inColorItem)
                            colorList.Add(reader.Value);
                        else if (inHeaderHeight)
                            this.HeaderHeight = XmlConvert.ToInt32(reader.Value);
                        else if (inFooterHeight)
                            this.FooterHeight = XmlConvert.ToInt32(reader.Value);
                        else if (inPdfFileName)
                            this.PdfFileName = reader.Value;
                        else if (inPrintToPdf)
                            this.PrintToPdf = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inPdfWriteMode)
                            this.PdfWriteMode = (PdfWriteMode)XmlConvert.ToInt32(reader.Value);
                        else if (inPdfWriteTo)
                            this.PdfWriteTo = (PdfWriteTo)XmlConvert.ToInt32(reader.Value);
                        else if (inShowColumnHeader)
                            this.ShowColumnHeader = (PrintHeader)Serializer.DeserializeEnumValue(reader.Value, typeof(PrintHeader));
                        else if (inShowRowHeader)
                            this.ShowRowHeader = (PrintHeader)Serializer.DeserializeEnumValue(reader.Value, typeof(PrintHeader));
                        else if (inShowColumnFooter)
                            this.ShowColumnFooter = (PrintHeader)Serializer.DeserializeEnumValue(reader.Value, typeof(PrintHeader));
                        else if (inShowColumnFooterEachPage)
                            this.ShowColumnFooterEachPage = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inShowTitle)
                            this.ShowTitle = (PrintTitle)Serializer.DeserializeEnumValue(reader.Value, typeof(PrintTitle));
                        else if (inShowSubtitle)
                            this.ShowSubtitle = (PrintTitle)Serializer.DeserializeEnumValue(reader.Value, typeof(PrintTitle));
                        else if (inDuplex)
                            this.Duplex = (System.Drawing.Printing.Duplex)Serializer.DeserializeEnumValue(reader.Value, typeof(System.Drawing.Printing.Duplex));
                        else if (inCopies)
                            this.Copies = (short)XmlConvert.ToUInt32(reader.Value);
                        else if (inEnhancePreview)
                            this.EnhancePreview = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inShowPageSetupButton)
                            this.ShowPageSetupButton = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inOutlineBorderClipped)
                            this.outlineBorderClipped = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (inCollated)
                            this.collated = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        // Text with no matching flag, such as whitespace inside a container, is
                        // dropped.
                        continue;
                    // End elements leave the switch for the flag-clearing chain below, and all
                    // other node kinds are skipped.
                    case XmlNodeType.EndElement:
                        break;
                    default:
                        continue;
                }

                // Clears only the flag whose element just ended. The name check keeps an inner end
                // tag such as Height from clearing its parent's flag.
                if (inZoomFactor && reader.Name.Equals("ZoomFactor"))
                    inZoomFactor = false;
                else if (inFirstPageNumber && reader.Name.Equals("FirstPageNumber"))
                    inFirstPageNumber = false;
                else if (inOrientation && reader.Name.Equals("Orientation"))
                    inOrientation = false;
                else if (inPrintType && reader.Name.Equals("PrintType"))
                    inPrintType = false;
                else if (inPageOrder && reader.Name.Equals("PageOrder"))
                    inPageOrder = false;
                else if (inBestFitCols && reader.Name.Equals("BestFitCols"))
                    inBestFitCols = false;
                else if (inBestFitRows && reader.Name.Equals("BestFitRows"))
                    inBestFitRows = false;
                else if (inBestFitWithSpan && reader.Name.Equals("BestFitWithSpan"))
                    inBestFitWithSpan = false;
                else if (inPageStart && reader.Name.Equals("PageStart"))
                    inPageStart = false;
                else if (inPageEnd && reader.Name.Equals("PageEnd"))
                    inPageEnd = false;
                else if (inColStart && reader.Name.Equals("ColStart"))
                    inColStart = false;
                else if (inColEnd && reader.Name.Equals("ColEnd"))
                    inColEnd = false;
                else if (inRowStart && reader.Name.Equals("RowStart"))
                    inRowStart = false;
                else if (inRowEnd && reader.Name.Equals("RowEnd"))
                    inRowEnd = false;
                else if (inPreview && reader.Name.Equals("Preview"))
                    inPreview = false;
                else if (inShowBorder && reader.Name.Equals("ShowBorder"))
                    inShowBorder = false;
                else if (inShowGrid && reader.Name.Equals("ShowGrid"))
                    inShowGrid = false;
                else if (inShowColor && reader.Name.Equals("ShowColor"))
                    inShowColor = false;
                else if (inShowShadows && reader.Name.Equals("ShowShadows"))
                    inShowShadows = false;
                else if (inScaleWithDocHeaderFooter && reader.Name.Equals("ScaleWithDocHeaderFooter"))
                    inScaleWithDocHeaderFooter = false;
                else if (inOddAndEvenPagesHeaderFooter && reader.Name.Equals("OddAndEvenPagesHeaderFooter"))
                    inOddAndEvenPagesHeaderFooter = false;
                else if (inDifferentFirstPageHeaderFooter && reader.Name.Equals("DifferentFirstPageHeaderFooter"))
                    inDifferentFirstPageHeaderFooter = false;
                else if (inShowColumnHeader && reader.Name.Equals("ShowColumnHeader"))
                    inShowColumnHeader = false;
                else if (inShowColumnHeaders && reader.Name.Equals("ShowColumnHeaders"))
                    inShowColumnHeaders = false;
                else if (inShowRowHeader && reader.Name.Equals("ShowRowHeader"))
                    inShowRowHeader = false;
                else if (inShowColumnFooter && reader.Name.Equals("ShowColumnFooter"))
                    inShowColumnFooter = false;
                else if (inShowColumnFooterEachPage && reader.Name.Equals("ShowColumnFooterEachPage"))
                    inShowColumnFooterEachPage = false;
                else if (inShowTitle && reader.Name.Equals("ShowTitle"))
                    inShowTitle = false;
                else if (inDuplex && reader.Name.Equals("Duplex"))
                    inDuplex = false;
                else if (inCopies && reader.Name.Equals("Copies"))
                    inCopies = false;
                else if (inEnhancePreview && reader.Name.Equals("EnhancePreview"))
                    inEnhancePreview = false;
                else if (inShowPageSetupButton && reader.Name.Equals("ShowPageSetupButton"))
                    inShowPageSetupButton = false;
                else if (inShowSubtitle && reader.Name.Equals("ShowSubtitle"))
                    inShowSubtitle = false;
                else if (inShowRowHeaders && reader.Name.Equals("ShowRowHeaders"))
                    inShowRowHeaders = false;
                else if (inShowPrintDialog && reader.Name.Equals("ShowPrintDialog"))
                    inShowPrintDialog = false;
                else if (inUseMax && reader.Name.Equals("UseMax"))
                    inUseMax = false;
                else if (inUseSmartPrint && reader.Name.Equals("UseSmartPrint"))
                    inUseSmartPrint = false;
                else if (inOpacity && reader.Name.Equals("Opacity"))
                    inOpacity = false;
                else if (inPrintNotes && reader.Name.Equals("PrintNotes"))
                    inPrintNotes = false;
                else if (inPaperSize && reader.Name.Equals("Height"))
                    inPaperHeight = false;
                else if (inPaperSize && reader.Name.Equals("PaperName"))
                    inPaperName = false;
                else if (inPaperSize && reader.Name.Equals("Width"))
                    inPaperWidth = false;
                else if (inPaperSize && inRawKind && reader.Name.Equals("RawKind"))
                    inRawKind = false;
                else if (inPaperSize && inKindGc && reader.Name.Equals("KindGc"))
                    inKindGc = false;
                else if (inPaperSize && reader.Name.Equals("PaperSize"))
                {
                    // KindGc wins: a concrete enum value becomes a 0x0 PaperSize named after the
                    // member, which ApplyToPageSetup later recognises. Otherwise the size is
                    // rebuilt from name, width and height, plus the raw kind if one was read.
                    if (paperKind != GrapeCity.Spreadsheet.Printing.PaperSize.Unknown && paperKind != GrapeCity.Spreadsheet.Printing.PaperSize.Default)
                        this.PaperSize = new System.Drawing.Printing.PaperSize(paperKind.ToString(), 0, 0);
                    else
                    {
                        this.PaperSize = new System.Drawing.Printing.PaperSize(paperName, paperWidth, paperHeight);
                        if (rawKind != -1)
                            this.PaperSize.RawKind = rawKind;
                    }

                    inPaperSize = false;
                }
                else if (inPrintShapes && reader.Name.Equals("PrintShapes"))
                    inPrintShapes = false;
                else if (inCentering && reader.Name.Equals("Centering"))
                    inCentering = false;
                else if (inRepeatColStart && reader.Name.Equals("RepeatColStart"))
                    inRepeatColStart = false;
                else if (inRepeatColEnd && reader.Name.Equals("RepeatColEnd"))
                    inRepeatColEnd = false;
                else if (inRepeatRowStart && reader.Name.Equals("RepeatRowStart"))
                    inRepeatRowStart = false;
                else if (inRepeatRowEnd && reader.Name.Equals("RepeatRowEnd"))
                    inRepeatRowEnd = false;
                else if (inFirstImages && reader.Name.Equals("FirstImages"))
                {
                    // Closing a list also clears an item flag left set by a trailing empty item,
                    // since that item produced no end element.
                    inFirstImages = false;
                    if (inFirstImageItem)
                        inFirstImageItem = false;
                }
                else if (inEvenImages && reader.Name.Equals("EvenImages"))
                {
                    inEvenImages = false;
                    if (inEvenImageItem)
                        inEvenImageItem = false;
                }
                else if (inImages && reader.Name.Equals("Images"))
                {
                    inImages = false;
                    if (inImageItem)
                        inImageItem = false;
                }
                else if (inFirstImageItem && reader.Name.Equals("ImagesItem"))
                    inFirstImageItem = false;
                else if (inEvenImageItem && reader.Name.Equals("ImagesItem"))
                    inEvenImageItem = false;
                else if (inImageItem && reader.Name.Equals("ImagesItem"))
                    inImageItem = false;
                else if (inFirstColors && reader.Name.Equals("FirstColors"))
                {
                    // Same clean-up for color lists, where a trailing empty ColorItem also leaves
                    // its flag set.
                    inFirstColors = false;
                    if (inFirstColorItem)
                        inFirstColorItem = false;
                }
                else if (inEvenColors && reader.Name.Equals("EvenColors"))
                {
                    inEvenColors = false;
                    if (inEvenColorItem)
                        inEvenColorItem = false;
                }
                else if (inColors && reader.Name.Equals("Colors"))
                {
                    inColors = false;
                    if (inColorItem)
                        inColorItem = false;
                }
                else if (inFirstColorItem && reader.Name.Equals("ColorItem"))
                    inFirstColorItem = false;
                else if (inEvenColorItem && reader.Name.Equals("ColorItem"))
                    inEvenColorItem = false;
                else if (inColorItem && reader.Name.Equals("ColorItem"))
                    inColorItem = false;
                else if (inPagesTall && reader.Name.Equals("SmartPrintPagesTall"))
                    inPagesTall = false;
                else if (inPagesWide && reader.Name.Equals("SmartPrintPagesWide"))
                    inPagesWide = false;
                else if (inHeaderHeight && reader.Name.Equals("HeaderHeight"))
                    inHeaderHeight = false;
                else if (inFooterHeight && reader.Name.Equals("FooterHeight"))
                    inFooterHeight = false;
                else if (inPdfFileName && reader.Name.Equals("PdfFileName"))
                    inPdfFileName = false;
                else if (inPrintToPdf && reader.Name.Equals("PrintToPdf"))
                    inPrintToPdf = false;
                else if (inPdfWriteMode && reader.Name.Equals("PdfWriteMode"))
                    inPdfWriteMode = false;
                else if (inPdfWriteTo && reader.Name.Equals("PdfWriteTo"))
                    inPdfWriteTo = false;
                else if (inOutlineBorderClipped && reader.Name.Equals("OutlineBorderClipped"))
                {
                    inOutlineBorderClipped = false;
                }
                else if (inCollated)
                {
                    if (reader.Name.Equals("Collated"))
                        inCollated = false;
                }
            }

            // The colour lists are converted from HTML colour strings, the image lists from the
            // text SerializeImage wrote. A list with no items leaves its array unchanged.
            int count = colorList.Count;
            // Each array is replaced only when its buffer received items; the colors use a loop,
            // the others Array.ConvertAll.
            if (count > 0)
            {
                colors = new Color[count];

                for (int i = 0; i < count; i++)
                {
                    colors[i] = ColorTranslator.FromHtml((string)colorList[i]);
                }
            }
            if (firstColorList.Count > 0)
                firstColors = Array.ConvertAll(firstColorList.ToArray(), c => ColorTranslator.FromHtml((string)c));
            if (evenColorList.Count > 0)
                evenColors = Array.ConvertAll(evenColorList.ToArray(), c => ColorTranslator.FromHtml((string)c));
            if (imageList.Count > 0)
                images = Array.ConvertAll(imageList.ToArray(), v => Serializer.DeserializeImage((string)v));
            if (firstImageList.Count > 0)
                firstImages = Array.ConvertAll(firstImageList.ToArray(), v => Serializer.DeserializeImage((string)v));
            if (evenImageList.Count > 0)
                evenImages = Array.ConvertAll(evenImageList.ToArray(), v => Serializer.DeserializeImage((string)v));
            // Always reports success. Malformed values surface as exceptions from XmlConvert, the
            // enum helper or the setters.
            return true;
        }
        #endregion
    }
}
