/*
 * Holds the print and PDF-export settings of one sheet and keeps them in step with a worksheet
 * page setup. Until AttachSheet stores a worksheet in sheetHost, each property reads and writes
 * its own field. After that, most page-setup properties read straight from sheetHost.PageSetup and
 * write to both the page setup and the field, so DetachSheet leaves behind whatever was last
 * written through the setters. AttachSheet with initializing set first pushes the local values
 * into the page setup through ApplyToSheetPageSetup and only then sets sheetHost, so the getters
 * it calls still return the fields. The settings round-trip through binary serialization,
 * versioned by saveVersion, and through an XML form written by Serialize and read back by a
 * flag-driven Deserialize loop; paper sizes are translated between the spreadsheet and
 * System.Drawing enumerations on the way.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Drawing.Design;
 using FarPoint.Win;
 using FarPoint.Win.Chart;
 using System.Drawing.Drawing2D;
using System.Globalization;
 using System.Windows.Forms;
using System.Collections;
using System.Xml;
using FarPoint.Excel;
using FarPoint.PDF;
namespace FarPoint.Win.Spread
{ 
    /// <summary>
    /// Binary serialization goes through GetObjectData and the protected SerializationInfo
    /// constructor, because the class implements ISerializable; attributes such as NonSerialized on
    /// fields therefore do not decide what is stored. The expandable converter lets a property grid
    /// show the settings as nested entries.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [FpDescription("SheetView.PrintInfo")]
    public class PrintInfo : ICloneable, ISerializeSupport, ISerializable
    {
        #region member variables
        /// <summary>
        /// Page-count value that the SmartPrintPagesTall and SmartPrintPagesWide getters turn into
        /// int.MaxValue when an attached page setup reports it.
        /// </summary>
        internal const int UnlimitedPages = -4105;
        /// <summary>
        /// Printer hard margins shared by all instances. DefaultHardMarginX doubles as the
        /// not-yet-read marker: it holds float.MinValue until initPrinterHardMargin runs, and all
        /// three lazy static getters test only this field.
        /// </summary>
        internal static float DefaultHardMarginX;
        internal static float DefaultHardMarginY;
        /// <summary>
        /// Letter paper as listed by the default printer, filled by initPrinterHardMargin; it is
        /// null when that printer lists no Letter entry.
        /// </summary>
        internal static System.Drawing.Printing.PaperSize DefaultPaperSizeCache;
        /// <summary>
        /// Version number written as saveVersion by GetObjectData. The deserialization constructor
        /// compares a saved number against thresholds from 2 to 9 to decide which keys the data
        /// contains.
        /// </summary>
        private static int _saveVersion;

        /// <summary>
        /// Local copies of the six header and footer texts, used while no sheet is attached. Once a
        /// sheet is attached, the public properties read the text back from the page setup and
        /// these fields only keep the last value set.
        /// </summary>
        private string _firstHeader;
        private string _evenHeader;
        private string _header;
        private string _firstFooter;
        private string _evenFooter;
        private string _footer;
        private string _jobName;
        /// <summary>
        /// Margin object. When a sheet is attached, AttachSheet and the Margin setter hand it to
        /// the worksheet through Attach, so the same instance is then tied to that page setup.
        /// </summary>
        private PrintMargin _margin;
        private PrintOrientation _orientation;
        private PrintPageOrder _pageOrder;
        private bool _showBorder;
        /// <summary>
        /// Tri-state Inherit, Show or Hide. An attached page setup stores the same choice as a
        /// nullable bool, with null standing for Inherit.
        /// </summary>
        private PrintHeader _showColumnHeader;
        private PrintHeader _showRowHeader;
        private PrintTitle _showTitle;
        private PrintTitle _showSubtitle;
        private PrintHeader _showColumnFooter;
        /// <summary>
        /// Layout rectangles for header and footer areas in three variants. Every constructor and
        /// CopyFrom resets them, and neither the binary nor the XML form stores them.
        /// </summary>
        internal RectangleF headerRect;
        internal RectangleF headerRect2;
        internal RectangleF headerRect3;
        internal RectangleF footerRect;
        internal RectangleF footerRect2;
        internal RectangleF footerRect3;
        private bool _color;
        private bool _grid;
        private bool _showShadows;
        private bool _useMax;
        /// <summary>
        /// Print area bounds, with -1 meaning unset. With a sheet attached, the sheet's PrintArea
        /// reference is the value the properties report, and these fields keep only what was last
        /// written.
        /// </summary>
        private int _colStart;
        private int _colEnd;
        private int _rowStart;
        private int _rowEnd;
        private PrintType _printType;
        /// <summary>
        /// Requested page range as passed in. The start page also drives the zero-based pageNumber,
        /// both in the constructors and in the PageStart setter.
        /// </summary>
        private int _pageStart;
        private int _pageEnd;
        private bool _useSmartPrint;
        private int _firstPageNumber;
        private bool _preview;
        private string _printer;
        private bool _showPrintDialog;
        private bool _bestFitRows;
        private bool _bestFitCols;
        private string _abortMessage;
        /// <summary>
        /// _zoomFactor is the requested print zoom, 0 when unset. _userZoomFactor takes priority
        /// over it in EffectiveZoomFactor whenever it is nonzero, and CaptureZoomFactor fills it.
        /// </summary>
        private float _zoomFactor;
        private float _userZoomFactor;
        /// <summary>
        /// Kept non-null by the constructors, CopyFrom and the SmartPrintRules setter, which all
        /// substitute the default three-rule set for null.
        /// </summary>
        private SmartPrintRulesCollection _smartPrintRulesCollection;
        /// <summary>
        /// Rectangles for column and row headers and the print area, reset to empty on construction
        /// and copy and never serialized.
        /// </summary>
        internal RectangleF columnHeaderRect;
        internal RectangleF columnHeaderRect2;
        internal RectangleF columnHeaderRect3;
        internal RectangleF rowHeaderRect;
        internal RectangleF rowHeaderRect2;
        internal RectangleF rowHeaderRect3;
        internal RectangleF printAreaRect;
        internal RectangleF printAreaRect2;
        internal RectangleF printAreaRect3;
        internal int rowStartCache;
        internal int colEndCache;
        internal int rowEndCache;
        internal int colStartCache;
        internal RectangleF colFooterRect;
        internal RectangleF colFooterRect2;
        internal RectangleF colFooterRect3;
        internal RectangleF titleRect;
        internal RectangleF titleRect2;
        internal RectangleF titleRect3;
        internal RectangleF subtitleRect;
        internal RectangleF subtitleRect2;
        internal RectangleF subtitleRect3;
        internal RectangleF rowFooterRect;
        internal RectangleF rowFooterRect2;
        internal RectangleF rowFooterRect3;
        /// <summary>
        /// Print offsets for the three layout variants, reset to zero by each constructor and by
        /// CopyFrom.
        /// </summary>
        internal int printOffsetCol;
        internal int printOffsetRow;
        internal int printOffsetCol3;
        internal int printOffsetRow3;
        internal int printOffsetCol2;
        internal int printOffsetRow2;
        /// <summary>
        /// Opacity from 0 to 255, 255 by default; the Opacity setter ignores values outside that
        /// range.
        /// </summary>
        internal int opacity;
        internal PrintNotes printNotes;
        /// <summary>
        /// Paper size and source are marked NonSerialized, yet GetObjectData writes both itself:
        /// the source as an object, and the size split into name, width, height and raw kind.
        /// </summary>
        [NonSerialized]
        internal System.Drawing.Printing.PaperSize paperSizeValue;
        [NonSerialized]
        internal System.Drawing.Printing.PaperSource paperSourceValue;
        /// <summary>
        /// Whether drawing objects are printed; true unless set otherwise, and true for data saved
        /// before version 2.
        /// </summary>
        internal bool printShapes;
        /// <summary>
        /// Image and color arrays for picture and color codes in the header and footer texts, one
        /// pair each for the normal, first-page and even-page texts; each pair is passed to
        /// ConvertHeaderFooterCodes together with the matching text.
        /// </summary>
        internal Image[] images;
        internal Color[] colors;
        internal Image[] firstImages;
        internal Color[] firstColors;
        internal Image[] evenImages;
        internal Color[] evenColors;
        private Centering _centering;
        /// <summary>
        /// Fit-to-page counts used when no sheet is attached; the parameterless constructor sets
        /// both to 1.
        /// </summary>
        private int _pagesTall;
        private int _pagesWide;
        /// <summary>
        /// Per-print layout collection, set to null on construction and copy and never serialized.
        /// </summary>
        [NonSerialized]
        internal CellLayoutCollection printState;
        /// <summary>
        /// Working values for a print pass; the main constructor sets the zoom and page-start
        /// caches to 0.
        /// </summary>
        internal int zoomFactorCache;
        internal int pageStartCache;
        /// <summary>
        /// Stored by GetObjectData under row1, col1, row2 and col2 and restored by the
        /// deserialization constructor; the XML form does not carry them.
        /// </summary>
        internal int row1;
        internal int col1;
        internal int row2;
        internal int col2;
        internal int printCountCache;
        /// <summary>
        /// Zero-based current page. Constructors, CopyFrom and the PageStart setter derive it from
        /// the one-based start page, and ShouldPrintColumnFooterOnPage reads it.
        /// </summary>
        internal int pageNumber;
        internal int tempCol1;
        internal int tempRow1;
        /// <summary>
        /// Reset to false on construction and copy, though binary serialization still saves and
        /// restores it.
        /// </summary>
        internal bool useBestFitCols;
        internal float marginLeft;
        internal float marginTop;
        internal RTree<GrapeCity.Spreadsheet.Drawing.DrawingObject> drawingObjects;
        internal float marginRight;
        internal float marginBottom;
        internal RectangleF marginBox;
        internal float headerMarginValue;
        internal float footerMarginValue;
        internal float cachedWidth;
        internal float cachedHeight;
        /// <summary>
        /// Page grid size read by ShouldPrintColumnFooterOnPage; the main constructor sets both to
        /// 0.
        /// </summary>
        internal int pageCountAcross;
        internal int pageCountDown;
        /// <summary>
        /// Header and footer heights, -1 by default, exposed through HeaderHeight and FooterHeight
        /// and never mirrored to a sheet.
        /// </summary>
        internal int headerHeight;
        internal int footerHeight;
        /// <summary>
        /// PDF output settings. The stream and the security object are copied by reference in
        /// CopyFrom, and neither is written by the binary or XML form.
        /// </summary>
        private string _pdfFileName;
        private bool _printToPdf;
        private System.IO.Stream _pdfStream;
        private PdfWriteMode _pdfWriteMode;
        private PdfWriteTo _pdfWriteTo;
        private PdfSecurity _pdfSecurity;
        internal int sheetIndex;
        /// <summary>
        /// Worksheet adapter set by AttachSheet and cleared by DetachSheet. While it is set,
        /// properties such as Orientation, ZoomFactor, the print area bounds and the header texts
        /// treat its PageSetup as the stored value.
        /// </summary>
        internal SpreadWorksheetAdapter sheetHost;
        private bool _enhancePreview;
        private bool _showPageSetupButton;
        private bool _bestFitWithSpan;
        #endregion

        /// <summary>
        /// Sets the save version written by GetObjectData and puts float.MinValue into
        /// DefaultHardMarginX, so the first use of a hard-margin or default-paper getter queries
        /// the printer.
        /// </summary>
        static PrintInfo()
        {
            _saveVersion = 10;
            DefaultHardMarginX = float.MinValue;
        }

        /// <summary>
        /// Reads hard margins from the default page settings of the default printer when at least
        /// one printer is installed, and falls back to zero margins if that query throws. The
        /// Letter paper size is looked up afterwards whether or not margins were read.
        /// </summary>
        static private void initPrinterHardMargin()
        {
            try
            {
                // With no printer installed, neither margin is assigned here.
                if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0)
                {
                    PageSettings ps = new PrinterSettings().DefaultPageSettings;
                    DefaultHardMarginX = ps.HardMarginX;
                    DefaultHardMarginY = ps.HardMarginY;
                }
            }
            catch
            {
                // Zero margins after any failure while querying printer settings; this also
                // replaces the float.MinValue marker.
                DefaultHardMarginX = 0;
                DefaultHardMarginY = 0;
            }
            // Looked up after the margin step in every case; GetSystemPaperSize returns null when
            // the default printer lists no Letter entry.
            DefaultPaperSizeCache = GetSystemPaperSize(GrapeCity.Spreadsheet.Printing.PaperSize.Letter);
        }

        internal static float HardMarginX
        {
            get
            {
                // A real margin is never float.MinValue, so equality with it marks the unread
                // state.
                if (DefaultHardMarginX == float.MinValue)
                {
                    initPrinterHardMargin();
                }
                return PrintInfo.DefaultHardMarginX;
            }
        }

        /// <summary>
        /// Tests the X margin's marker rather than its own, because initPrinterHardMargin sets both
        /// margins in the same call.
        /// </summary>
        internal static float HardMarginY
        {
            get
            {
                if (DefaultHardMarginX == float.MinValue)
                {
                    initPrinterHardMargin();
                }
                return PrintInfo.DefaultHardMarginY;
            }
        }

        /// <summary>
        /// Uses the same X-margin marker, since the default paper size is filled by the same
        /// initPrinterHardMargin call.
        /// </summary>
        internal static System.Drawing.Printing.PaperSize DefaultPaperSize
        {
            get
            {
                if (DefaultHardMarginX == float.MinValue)
                {
                    initPrinterHardMargin();
                }
                return PrintInfo.DefaultPaperSizeCache;
            }
        }

        /// <summary>
        /// Follows the mirror pattern used by many properties here: with a sheet attached the
        /// getter reads the page setup, and the setter writes both the page setup and the field so
        /// the value survives DetachSheet.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.Collated")]
        public bool Collated
        {
            get
            {
                if (sheetHost != null)
                {
                    return this.sheetHost.PageSetup.Collated;
                }
                return this._collated;
            }
            set
            {
                if (sheetHost != null)
                {
                    this.sheetHost.PageSetup.Collated = value;
                }
                this._collated = value;
            }
        }

        /// <summary>
        /// Gets or Sets whether the outline border should be clipped to the print range after Read and Write spread-file is performed.
        /// </summary> 
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(true)]
        public bool OutlineBorderClipped
        {
            get
            {
                return _outlineBorderClipped;
            }
            set
            {
                _outlineBorderClipped = value;
            }
        }

        /// <summary>
        /// Gets or Sets the QualityMode property when printing Spread to PDF. By default it is set to Default.
        /// </summary> 
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(QualityMode.Default)]
        public System.Drawing.Drawing2D.QualityMode PdfQualityMode
        {
            get
            {
                return _pdfQualityMode;
            }
            set
            {
                _pdfQualityMode = value;
            }
        }


        // print setting
        [NonSerialized]
        private bool _outlineBorderClipped;
        /// <summary>
        /// The quality mode is written by neither GetObjectData nor Serialize, so it returns to its
        /// default after either round trip.
        /// </summary>
        [NonSerialized]
        private System.Drawing.Drawing2D.QualityMode _pdfQualityMode;
        /// <summary>
        /// Created lazily by NoPrinterSetting; ShouldSerializeNoPrinterSetting reports it only when
        /// it differs from NoPrinterPrintInfo.Default.
        /// </summary>
        [NonSerialized]
        private NoPrinterPrintInfo _noPrinterPrintInfo;
        /// <summary>
        /// Values for header/footer scaling and for the different-first-page and odd/even options
        /// while no sheet is attached; the main constructor turns scaling on.
        /// </summary>
        private bool _scaleWithDocHeaderFooter;
        private bool _useDifferentFirstPageHeaderFooter;
        private bool _useDifferentOddAndEvenPagesHeaderFooter;

        /// <summary>
        /// Gets or Sets a setting for printing spread on a system whose printer is not installed.
        /// </summary> 
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NoPrinterPrintInfo NoPrinterSetting
        {
            get
            {
                // Creates a fresh instance on first read and again after null was assigned, so the
                // getter never returns null.
                if (_noPrinterPrintInfo == null)
                {
                    InitializeNoPrinterPrintInfo();
                }
                return _noPrinterPrintInfo;
            }
            set
            {
                _noPrinterPrintInfo = value;
            }
        }

        private void InitializeNoPrinterPrintInfo()
        {
            _noPrinterPrintInfo = new NoPrinterPrintInfo();
        }

        /// <summary>
        /// Chains to the full constructor with border, grid, shadows and UseMax on and color off;
        /// column and row headers and the column footer set to Inherit; every range, page and
        /// repeat bound at -1; zoom 0; opacity 255; notes none; shapes printed; fit-to-pages 1 by
        /// 1; header and footer heights -1; a new PrintMargin; and an empty PDF file name. The
        /// first page number passed is -4105, which FirstPageNumber reports as 1 only once a sheet
        /// is attached.
        /// </summary>
        public PrintInfo()
            : this(null, null, null, new PrintMargin(), PrintOrientation.Auto, PrintPageOrder.Auto, true, PrintHeader.Inherit, PrintHeader.Inherit, true, true, true, false, true, PrintHeader.Inherit,
                true, true, PrintType.All, -1, -1, -1, -1, -1, -1, false, null, false, false, false, null, -4105, false, null, 0f, (int)byte.MaxValue, PrintNotes.None,
                null, null, true, null, null, -1, -1, -1, -1, Centering.None, 1, 1, -1, -1,
                false, String.Empty, null, PdfWriteMode.New, PdfWriteTo.File)
        {
        }

        /// <summary>
        /// Only drops the reference. The fields keep whatever was last written through the setters,
        /// values changed directly on the worksheet are not copied back, and the margin stays
        /// attached.
        /// </summary>
        internal void DetachSheet()
        {
            sheetHost = null;
        }

        /// <summary>
        /// With initializing true, this object's settings overwrite the worksheet's page setup;
        /// with false, the worksheet keeps its own settings and the properties start reporting
        /// them. On both paths the margin is attached first and sheetHost is assigned last.
        /// </summary>
        internal void AttachSheet(SpreadWorksheetAdapter worksheet, bool initializing = false)
        {
            if (initializing)
            {
                // Runs while sheetHost is still null, so every property read inside returns this
                // object's fields, not the worksheet's current values. Passing false means the
                // header and footer texts are written too.
                ApplyToSheetPageSetup(worksheet, false);
                // Title columns are written when either bound is set. For example a start of 2
                // with end -1 becomes Reference(-1, 2, -1, -1), with -1 in both row slots.
                // RepeatColStart here still reads the field because sheetHost is not yet set.
                if (_repeatColStart != -1 || _repeatColEnd != -1)
                {
                    worksheet.PageSetup.PrintTitleColumns = new GrapeCity.Spreadsheet.Reference(-1, RepeatColStart, -1, RepeatColEnd);
                }
                else if (!worksheet.PageSetup.PrintTitleColumns.IsEmpty())
                {
                    // With no local title columns, any the worksheet already had are cleared so it
                    // matches this object.
                    worksheet.PageSetup.PrintTitleColumns = GrapeCity.Spreadsheet.Reference.Empty;
                }
                // Same rule for title rows, with -1 in both column slots of the reference, for
                // example Reference(0, -1, 1, -1) for rows 0 to 1.
                if (this._repeatRowStart != -1 || _repeatRowEnd != -1)
                {
                    worksheet.PageSetup.PrintTitleRows = new GrapeCity.Spreadsheet.Reference(RepeatRowStart, -1, RepeatRowEnd, -1);
                }
                else if (!worksheet.PageSetup.PrintTitleRows.IsEmpty())
                {
                    worksheet.PageSetup.PrintTitleRows = GrapeCity.Spreadsheet.Reference.Empty;
                }
                // The print area is written only when a bound is set. Unlike the title ranges, an
                // existing worksheet print area is left in place when all four bounds are -1.
                if (this._rowStart != -1 || _colStart != -1 || _rowEnd != -1 || _colEnd != -1)
                {
                    worksheet.PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(this._rowStart, _colStart, _rowEnd, _colEnd);
                }
            }
            // The margin is attached on both paths, before sheetHost is set, with the same
            // initializing flag.
            if (_margin != null)
            {
                _margin.Attach(worksheet, initializing);
            }
            // Assigned last; from here on the mirrored properties read and write the worksheet's
            // page setup.
            this.sheetHost = worksheet;
        }

        /// <summary>
        /// Copies every mirrored setting into the given worksheet's page setup. Values are read
        /// through the public properties, so during AttachSheet, when sheetHost is still null, the
        /// fields are what gets copied. With initializing true the six header and footer texts are
        /// skipped; all other settings are always written.
        /// </summary>
        internal void ApplyToSheetPageSetup(GrapeCity.Spreadsheet.Worksheet worksheet, Boolean initializing = false)
        {
            var pageSetup = worksheet.PageSetup;

            // Enum values are cast directly between the two orientation types, so the cast relies
            // on their numeric members lining up; the same holds for Order and CellComments
            // further down.
            pageSetup.Orientation = (GrapeCity.Spreadsheet.Printing.PageOrientation)Orientation;
            pageSetup.PrintGridlines = ShowGrid;
            // The page setup stores the opposite flag: color printing on means BlackAndWhite off.
            pageSetup.BlackAndWhite = !ShowColor;
            // Zoom is kept as an integer percentage: a factor of 0.5 becomes 50, 1.25 becomes 125,
            // and the default 0 stays 0.
            pageSetup.Zoom = (int)Math.Round(ZoomFactor * 100);
            pageSetup.NumberOfCopies = Copies;
            pageSetup.Collated = Collated;

            pageSetup.FirstPageNumber = FirstPageNumber;

            // Only touched when a paper size object is held; otherwise the worksheet keeps its
            // current paper size.
            if (paperSizeValue != null)
            {
                // a custom size paper is handed over by its name
                GrapeCity.Spreadsheet.Printing.PaperSize paperSize;
                // Zero width and height plus a name that parses as a spreadsheet paper size is the
                // form Deserialize builds from a KindGc element, for example the name Letter. The
                // enum value is passed on, and the held object is then dropped so later reads come
                // from the sheet.
                if (paperSizeValue.Width == 0 && paperSizeValue.Height == 0 && Enum.TryParse(paperSizeValue.PaperName, out paperSize))
                {
                    pageSetup.PaperSize = paperSize;
                    paperSizeValue = null;
                }
                else
                {
                    // Any other size goes through its System.Drawing kind; kinds without a mapping
                    // end up as Custom.
                    pageSetup.PaperSize = ConvertPaperSize(paperSizeValue);
                }
            }
            // Inherit becomes null on the page setup; Show and Hide become true and false.
            if (ShowColumnHeader == PrintHeader.Inherit)
            {
                pageSetup.PrintColumnHeader = null;
            }
            else
            {
                pageSetup.PrintColumnHeader = ShowColumnHeader == PrintHeader.Show;
            }
            if (ShowRowHeader == PrintHeader.Inherit)
            {
                pageSetup.PrintRowHeader = null;
            }
            else
            {
                pageSetup.PrintRowHeader = ShowRowHeader == PrintHeader.Show;
            }

            // Each text is converted by ConvertHeaderFooterCodes with the image and color arrays
            // of its page kind and stored together with its original form; an empty or null text
            // clears that slot.
            if (!initializing)
            {
                if (!String.IsNullOrEmpty(Header))
                {
                    string headerFooter = SpreadExcelBridge.ConvertHeaderFooterCodes(Header, this, false, Images, Colors, pageSetup, true);
                    pageSetup.SetHeaderFooter(headerFooter, Header, true);
                }
                else
                {
                    // Passing two nulls clears both the converted and the original header text.
                    pageSetup.SetHeaderFooter(null, null, true);
                }

                if (!String.IsNullOrEmpty(Footer))
                {
                    string headerFooter = SpreadExcelBridge.ConvertHeaderFooterCodes(Footer, this, false, Images, Colors, pageSetup, false);
                    pageSetup.SetHeaderFooter(headerFooter, Footer, false);
                }
                else
                {
                    pageSetup.SetHeaderFooter(null, null, false);
                }

                // Even-page texts go to the EvenPage part of the page setup and are converted with
                // EvenImages and EvenColors; the private fields are read directly.
                var evenPage = pageSetup.EvenPage;
                if (!String.IsNullOrEmpty(this._evenHeader))
                {
                    string headerFooter = SpreadExcelBridge.ConvertHeaderFooterCodes(_evenHeader, this, false, EvenImages, EvenColors, evenPage, true);
                    evenPage.SetHeaderFooter(headerFooter, _evenHeader, true);
                }
                else
                {
                    evenPage.SetHeaderFooter(null, null, true);
                }

                if (!String.IsNullOrEmpty(_evenFooter))
                {
                    string headerFooter = SpreadExcelBridge.ConvertHeaderFooterCodes(_evenFooter, this, false, EvenImages, EvenColors, evenPage, false);
                    evenPage.SetHeaderFooter(headerFooter, _evenFooter, false);
                }
                else
                {
                    evenPage.SetHeaderFooter(null, null, false);
                }

                // First-page texts go to the FirstPage part and are converted with FirstImages and
                // FirstColors.
                var firstPage = pageSetup.FirstPage;
                if (!String.IsNullOrEmpty(this._firstHeader))
                {
                    string headerFooter = SpreadExcelBridge.ConvertHeaderFooterCodes(_firstHeader, this, false, FirstImages, FirstColors, firstPage, true);
                    firstPage.SetHeaderFooter(headerFooter, _firstHeader, true);
                }
                else
                {
                    firstPage.SetHeaderFooter(null, null, true);
                }

                if (!String.IsNullOrEmpty(_firstFooter))
                {
                    string headerFooter = SpreadExcelBridge.ConvertHeaderFooterCodes(_firstFooter, this, false, FirstImages, FirstColors, firstPage, false);
                    firstPage.SetHeaderFooter(headerFooter, _firstFooter, false);
                }
                else
                {
                    firstPage.SetHeaderFooter(null, null, false);
                }
            }
            // The option flags are written even when initializing skips the texts.
            pageSetup.OddAndEvenPagesHeaderFooter = OddAndEvenPagesHeaderFooter;
            pageSetup.DifferentFirstPageHeaderFooter = DifferentFirstPageHeaderFooter;
            pageSetup.ScaleWithDocHeaderFooter = ScaleWithDocHeaderFooter;

            // Smart print maps onto fit-to-pages: UseSmartPrint turns fitting on, and the two
            // counts give the height and width in pages.
            pageSetup.FitToPages = UseSmartPrint;
            pageSetup.FitToPagesTall = SmartPrintPagesTall;
            pageSetup.FitToPagesWide = SmartPrintPagesWide;
            // Centering maps to two independent flags; None, and any value other than the three
            // named ones, clears both.
            if (Centering == Centering.Vertical)
            {
                pageSetup.CenterHorizontally = false;
                pageSetup.CenterVertically = true;
            }
            else if (Centering == Centering.Horizontal)
            {
                pageSetup.CenterVertically = false;
                pageSetup.CenterHorizontally = true;
            }
            else if (Centering == Centering.Both)
            {
                pageSetup.CenterHorizontally = true;
                pageSetup.CenterVertically = true;
            }
            else
            {
                pageSetup.CenterHorizontally = false;
                pageSetup.CenterVertically = false;
            }

            // Page order and cell comments are also plain enum casts between the two libraries'
            // types.
            worksheet.PageSetup.Order = (GrapeCity.Spreadsheet.Printing.Order)PageOrder;
            worksheet.PageSetup.CellComments = (GrapeCity.Spreadsheet.Printing.CellComments)PrintNotes;
        }

        /// <summary>
        /// Field initializers also cover the copy and deserialization constructors, which do not
        /// chain to the main constructor: collation on, one copy, default duplex and column footer
        /// on every page.
        /// </summary>
        private bool _collated = true;
        private bool _showColumnFooterEachPage = true;
        private int _repeatColStart = -1;
        private int _repeatColEnd = -1;
        private int _repeatRowStart = -1;
        private int _repeatRowEnd = -1;
        private System.Drawing.Printing.Duplex _duplex = System.Drawing.Printing.Duplex.Default;
        private short _copies = 1;
        /// <summary>
        /// -1 marks the printer metrics as not yet computed; the Printer setter puts the marker
        /// back.
        /// </summary>
        private float printerWidth = -1;
        private float printerHeight = -1;
        /// <summary>
        /// Builds a detached copy. CopyFrom reads the source through its properties, so an attached
        /// source contributes its worksheet's current values.
        /// </summary>
        public PrintInfo(PrintInfo pi)
        {
            CopyFrom(pi);
        }

        /// <summary>
        /// Overload without column-footer, title and subtitle arguments; it forwards Inherit for
        /// the column footer and false for printing it on each page.
        /// </summary>
        public PrintInfo(string header, string footer, string jobName, PrintMargin margin,
            PrintOrientation orientation, PrintPageOrder pageOrder, bool border, PrintHeader colHeaders, 
            bool color, bool grid, PrintHeader rowHeaders, bool showShadows, bool useMax, PrintType type,
            int colStart, int colEnd, int rowStart, int rowEnd, int pageStart, int pageEnd, bool useSmartPrint,
            SmartPrintRulesCollection rules, bool bestFitCols, bool bestFitRows, bool preview, string printer,
            int firstPageNum, bool showDialog, string abortMessage, float zoomFactor, int opacity, PrintNotes notes,
            System.Drawing.Printing.PaperSource paperSrc, System.Drawing.Printing.PaperSize paperSz, bool objects, Image[] imgList, Color[] colorList,
            int repeatColStart, int repeatColEnd, int repeatRowStart, int repeatRowEnd,
            Centering center, int pagesTall, int pagesWide, int headerHeight, int footerHeight,
            bool printToPdf, string pdfFileName, System.IO.Stream pdfStream, PdfWriteMode pdfWriteMode, PdfWriteTo pdfWriteTo)
            : this(header, footer, jobName, margin, orientation, pageOrder, border, colHeaders, 
                PrintHeader.Inherit, false, false, false, color, grid, rowHeaders, 
                showShadows, useMax, type, colStart, colEnd, rowStart, rowEnd, 
                pageStart, pageEnd, useSmartPrint, rules, bestFitCols, bestFitRows, 
                preview, printer, firstPageNum, showDialog, abortMessage, zoomFactor, 
                opacity, notes, paperSrc, paperSz, objects, imgList, 
                colorList, repeatColStart, repeatColEnd, repeatRowStart, repeatRowEnd, 
                center, pagesTall, pagesWide, headerHeight, footerHeight, 
                printToPdf, pdfFileName, pdfStream, pdfWriteMode, pdfWriteTo)
        { 
        }

        /// <summary>
        /// Stores the arguments in their fields, replaces a null rule set with the defaults, starts
        /// every layout rectangle empty and derives pageNumber from pageStart.
        /// </summary>
        public PrintInfo(string header, string footer, string jobName, PrintMargin margin, 
            PrintOrientation orientation, PrintPageOrder pageOrder, bool border, PrintHeader colHeaders,
            PrintHeader colFooters, bool showColFooterEachPage, bool showTitle, bool showSubtitle, bool color,
            bool grid, PrintHeader rowHeaders, bool showShadows, bool useMax, PrintType type,
            int colStart, int colEnd, int rowStart, int rowEnd, int pageStart, int pageEnd,
            bool useSmartPrint, SmartPrintRulesCollection rules, bool bestFitCols, bool bestFitRows, 
            bool preview, string printer, int firstPageNum, bool showDialog, string abortMessage,
            float zoomFactor, int opacity, PrintNotes notes, System.Drawing.Printing.PaperSource paperSrc, System.Drawing.Printing.PaperSize paperSz,
            bool objects, Image[] imgList, Color[] colorList, int repeatColStart, int repeatColEnd,
            int repeatRowStart, int repeatRowEnd, Centering center, int pagesTall, int pagesWide, 
            int headerHeight, int footerHeight, bool printToPdf, string pdfFileName, System.IO.Stream pdfStream,
            PdfWriteMode pdfWriteMode, PdfWriteTo pdfWriteTo)
        {
            _header = header;
            _footer = footer;
            _jobName = jobName;
            _margin = margin;
            _orientation = orientation;
            _pageOrder = pageOrder;
            _showBorder = border;
            this._showColumnHeader = colHeaders;
            _showColumnFooter = colFooters;
            _showColumnFooterEachPage = showColFooterEachPage;
            _color = color;
            _grid = grid;
            this._showRowHeader = rowHeaders;
            _showShadows = showShadows;
            this._useMax = useMax;
            _colStart = colStart;
            _colEnd = colEnd;
            _rowStart = rowStart;
            _rowEnd = rowEnd;
            this._pageStart = pageStart;
            this._pageEnd = pageEnd;
            this._useSmartPrint = useSmartPrint;
            _firstPageNumber = firstPageNum;
            _zoomFactor = zoomFactor;
            this._printer = printer;
            this._preview = preview;
            this._showPrintDialog = showDialog;
            this._printType = type;
            this._bestFitCols = bestFitCols;
            this._bestFitRows = bestFitRows;
            _abortMessage = abortMessage;
            // A null rule set becomes Landscape, then Scale, then BestFitColumn;
            // HasCustomSmartRules treats exactly this set, with default options, as not custom.
            if (rules == null)
            {
                this._smartPrintRulesCollection = new SmartPrintRulesCollection();
                this._smartPrintRulesCollection.Add(new LandscapeRule());
                this._smartPrintRulesCollection.Add(new ScaleRule());
                this._smartPrintRulesCollection.Add(new BestFitColumnRule());
            }
            else
            {
                this._smartPrintRulesCollection = rules;
            }
            this.opacity = opacity;
            printNotes = notes;
            // Paper source and size are stored as given; null means no explicit choice, and
            // ApplyToSheetPageSetup then leaves the sheet's paper size alone.
            paperSourceValue = paperSrc;
            paperSizeValue = paperSz;
            printShapes = objects;
            images = imgList;
            colors = colorList;
            _repeatColStart = repeatColStart;
            _repeatColEnd = repeatColEnd;
            _repeatRowStart = repeatRowStart;
            _repeatRowEnd = repeatRowEnd;
            _centering = center;
            _pagesTall = pagesTall;
            _pagesWide = pagesWide;
            this.headerHeight = headerHeight;
            this.footerHeight = footerHeight;

            // Layout state always starts empty, regardless of the arguments.
            headerRect = new System.Drawing.RectangleF(0, 0, 0, 0);
            footerRect = new RectangleF(0, 0, 0, 0);
            titleRect = new System.Drawing.RectangleF(0, 0, 0, 0);
            subtitleRect = new RectangleF(0, 0, 0, 0);
            columnHeaderRect = new System.Drawing.RectangleF(0, 0, 0, 0);
            rowHeaderRect = new System.Drawing.RectangleF(0, 0, 0, 0);
            colFooterRect = new System.Drawing.RectangleF(0, 0, 0, 0);
            rowFooterRect = new System.Drawing.RectangleF(0, 0, 0, 0);
            printOffsetCol = 0;
            printOffsetRow = 0;
            printOffsetCol2 = 0;
            printOffsetRow2 = 0;
            // The second and third rectangle sets start as RectangleF.Empty, the same all-zero
            // value as the first set built above.
            titleRect2 = subtitleRect2 = columnHeaderRect2 = rowHeaderRect2 = colFooterRect2 = rowFooterRect2 = RectangleF.Empty;
            printOffsetCol3 = 0;
            titleRect3 = subtitleRect3 = columnHeaderRect3 = rowHeaderRect3 = colFooterRect3 = rowFooterRect3 = RectangleF.Empty;
            printOffsetRow3 = 0;
            printState = null;

            // pageStart is one-based and pageNumber zero-based: 3 gives 2, and the -1 default
            // gives 0.
            pageNumber = pageStart == -1 ? 0 : pageStart - 1;
            useBestFitCols = false;
            zoomFactorCache = 0;
            pageStartCache = 0;
            pageCountAcross = 0;
            pageCountDown = 0;
            this._printToPdf = printToPdf;
            this._pdfFileName = pdfFileName;
            this._pdfStream = pdfStream;
            this._pdfWriteMode = pdfWriteMode;
            this._pdfWriteTo = pdfWriteTo;
            // Outline clipping and header/footer scaling are on for every instance built here,
            // whatever the arguments.
            _outlineBorderClipped = true;
            this._scaleWithDocHeaderFooter = true;
        }

        /// <summary>
        /// Reads three layouts of saved data. A missing saveVersion means 0, and the compact keys
        /// are tried first; if any of them is missing, the named-key layout is read instead, still
        /// with saveVersion 0. Named keys added in later formats are read only when saveVersion
        /// reaches their threshold, and settings that are not read keep their field initializers.
        /// </summary>
        protected PrintInfo(SerializationInfo info, StreamingContext context)
        {
            int saveVersion = 0;
            bool serialized = false;
            try
            {
                // GetInt32 throws SerializationException for a missing key; it is caught so
                // saveVersion stays 0.
                saveVersion = info.GetInt32("saveVersion");
            }
            catch (SerializationException)
            {
            }
            if (saveVersion == 0)
            {
                // Compact-key layout. Any missing key ends this block through the outer catch and
                // leaves serialized false; fields already assigned are then overwritten by the
                // named-key path.
                try
                {
                    this._abortMessage = info.GetString("ab");
                    this._bestFitCols = info.GetBoolean("aa");
                    this._bestFitRows = info.GetBoolean("z");
                    this._showBorder = info.GetBoolean("g");
                    this.col1 = info.GetInt32("ak");
                    this.col2 = info.GetInt32("am");
                    this._colEnd = info.GetInt32("o");

                    {
                        // This layout stored header visibility as a bool, so it maps to Show or
                        // Hide and never to Inherit.
                        this._showColumnHeader = (info.GetBoolean("h")) ? PrintHeader.Show : PrintHeader.Hide;
                    }
                    this._color = info.GetBoolean("i");
                    this._colStart = info.GetInt32("n");
                    this._firstPageNumber = info.GetInt32("v");
                    this._footer = info.GetString("b");
                    this._grid = info.GetBoolean("j");
                    this._header = info.GetString("a");
                    this._jobName = info.GetString("c");
                    this._margin = (PrintMargin)info.GetValue("d", typeof(PrintMargin));
                    this._orientation = (PrintOrientation)info.GetValue("e", typeof(PrintOrientation));
                    this.pageNumber = info.GetInt32("an");
                    this._pageEnd = info.GetInt32("t");
                    this._pageStart = info.GetInt32("s");
                    this._pageOrder = (PrintPageOrder)info.GetValue("f", typeof(PrintPageOrder));
                    this._preview = info.GetBoolean("w");
                    this._printer = info.GetString("x");
                    this.row1 = info.GetInt32("aj");
                    this.row2 = info.GetInt32("al");
                    this._rowEnd = info.GetInt32("q");
                    {
                        this._showRowHeader = (info.GetBoolean("k")) ? PrintHeader.Show : PrintHeader.Hide;
                    }
                    this._rowStart = info.GetInt32("p");
                    this._smartPrintRulesCollection = (SmartPrintRulesCollection)info.GetValue("as", typeof(SmartPrintRulesCollection));
                    this._showShadows = info.GetBoolean("l");
                    this._showPrintDialog = info.GetBoolean("y");
                    this.tempCol1 = info.GetInt32("ao");
                    this.tempRow1 = info.GetInt32("ap");
                    this._printType = (PrintType)info.GetValue("r", typeof(PrintType));
                    this.useBestFitCols = info.GetBoolean("aq");
                    this._useMax = info.GetBoolean("m");
                    this._useSmartPrint = info.GetBoolean("u");
                    this._zoomFactor = info.GetSingle("ar");
                    // These four keys may be absent from compact data; their absence gives notes
                    // none, shapes on, full opacity 255 and no paper source, without discarding
                    // the rest.
                    try
                    {
                        this.printNotes = (PrintNotes)info.GetValue("ay", typeof(PrintNotes));
                        this.printShapes = info.GetBoolean("a1");
                        this.opacity = info.GetInt32("ax");
                        this.paperSourceValue = (System.Drawing.Printing.PaperSource)info.GetValue("a0", typeof(System.Drawing.Printing.PaperSource));
                        // Compact data never carries a paper size, so it is null on this path.
                        this.paperSizeValue = null;
                    }
                    catch (SerializationException)
                    {
                        this.printNotes = PrintNotes.None;
                        this.printShapes = true;
                        this.opacity = (int)byte.MaxValue;
                        this.paperSourceValue = null;
                        this.paperSizeValue = null;
                    }
                    serialized = true;
                }
                catch (SerializationException)
                {
                }
            }
            // Named-key layout, also used when saveVersion is 0 but the compact keys were
            // incomplete.
            if (!serialized)
            {
                this._abortMessage = info.GetString("abortMessage");
                this._bestFitCols = info.GetBoolean("bestFitCols");
                this._bestFitRows = info.GetBoolean("bestFitRows");
                this._showBorder = info.GetBoolean("border");
                this.col1 = info.GetInt32("col1");
                this.col2 = info.GetInt32("col2");
                this._colEnd = info.GetInt32("colEnd");
                // From version 4 the header setting is the PrintHeader enum; earlier saves hold a
                // bool that SetShowColumnHeader turns into Show or Hide. sheetHost is null during
                // deserialization, so that call only sets the field.
                if (saveVersion >= 4)
                {
                    this._showColumnHeader = (PrintHeader)info.GetValue("colHeaders", typeof(PrintHeader));
                }
                else
                {
                    this.SetShowColumnHeader(info.GetBoolean("colHeaders"));
                }
                // Column footer settings exist only from version 5; older data keeps the field's
                // default enum value and true for printing on each page.
                if (saveVersion > 4)
                {
                    _showColumnFooter = (PrintHeader)info.GetValue("colFooters", typeof(PrintHeader));
                    _showColumnFooterEachPage = (bool)info.GetValue("showColumnFooterEachPage", typeof(bool));
                }

                this._color = info.GetBoolean("color");
                this._colStart = info.GetInt32("colStart");
                this._firstPageNumber = info.GetInt32("firstPageNum");
                this._footer = info.GetString("footer");
                this._grid = info.GetBoolean("grid");
                this._header = info.GetString("header");
                this._jobName = info.GetString("jobName");
                this._margin = (PrintMargin)info.GetValue("margin", typeof(PrintMargin));
                this._orientation = (PrintOrientation)info.GetValue("orientation", typeof(PrintOrientation));
                this.pageNumber = info.GetInt32("page");
                this._pageStart = info.GetInt32("pageStart");
                this._pageEnd = info.GetInt32("pageEnd");
                this._pageOrder = (PrintPageOrder)info.GetValue("pageOrder", typeof(PrintPageOrder));
                this._preview = info.GetBoolean("preview");
                this._printer = info.GetString("printer");
                this.row1 = info.GetInt32("row1");
                this.row2 = info.GetInt32("row2");
                this._rowEnd = info.GetInt32("rowEnd");
                if (saveVersion >= 4)
                {
                    this._showRowHeader = (PrintHeader)info.GetValue("rowHeaders", typeof(PrintHeader));
                }
                else
                {
                    // Same version rule for the row header: a bool before version 4, the enum
                    // afterwards.
                    this.SetShowRowHeader(info.GetBoolean("rowHeaders"));
                }
                this._rowStart = info.GetInt32("rowStart");
                this._smartPrintRulesCollection = (SmartPrintRulesCollection)info.GetValue("rules", typeof(SmartPrintRulesCollection));
                this._showShadows = info.GetBoolean("shadows");
                this._showPrintDialog = info.GetBoolean("showDialog");
                this.tempCol1 = info.GetInt32("tempcol1");
                this.tempRow1 = info.GetInt32("temprow1");
                this._printType = (PrintType)info.GetValue("type", typeof(PrintType));
                this.useBestFitCols = info.GetBoolean("useBestFitCols");
                this._useMax = info.GetBoolean("useMax");
                this._useSmartPrint = info.GetBoolean("useSmartPrint");
                this._zoomFactor = info.GetSingle("zoomFactor");
                // Version 2 added notes, shapes, opacity, paper source and paper size; earlier
                // data gets none, true, 255 and two nulls.
                if (saveVersion >= 2)
                {
                    this.printNotes = (PrintNotes)info.GetValue("notes", typeof(PrintNotes));
                    this.printShapes = info.GetBoolean("objects");
                    this.opacity = info.GetInt32("opacity");
                    this.paperSourceValue = (System.Drawing.Printing.PaperSource)info.GetValue("paperSrc", typeof(System.Drawing.Printing.PaperSource));
                    // The size is rebuilt from name, width and height. A null name, which
                    // GetObjectData writes when no size was held, or a missing key leaves it null.
                    try
                    {
                        String paperSizeName = info.GetString("paperSizeName");
                        if (paperSizeName != null)
                        {
                            // For example name A4 with width 827 and height 1169 gives a new
                            // PaperSize with exactly those values.
                            this.paperSizeValue = new System.Drawing.Printing.PaperSize(paperSizeName, info.GetInt32("paperSizeWidth"), info.GetInt32("paperSizeHeight"));

                            // The raw kind is restored from version 6 on, and only when it is 0 or
                            // greater.
                            if (saveVersion >= 6)
                            {
                                Int32 rawKind = info.GetInt32("paperSizeRawKind");
                                if (rawKind > -1)
                                {
                                    this.paperSizeValue.RawKind = rawKind;
                                }
                            }
                        }
                        else
                        {
                            this.paperSizeValue = null;
                        }
                    }
                    catch (SerializationException)
                    {
                        this.paperSizeValue = null;
                    }
                }
                else
                {
                    this.printNotes = PrintNotes.None;
                    this.printShapes = true;
                    this.opacity = (int)byte.MaxValue;
                    this.paperSourceValue = null;
                    this.paperSizeValue = null;
                }
                // Version 3 added the header/footer images and colors, repeat ranges, centering
                // and the fit-to-pages counts.
                if (saveVersion >= 3)
                {
                    // Arrays come back as stored; a null saved array stays null.
                    this.images = (Image[])info.GetValue("imgList", typeof(Image[]));
                    this.colors = (Color[])info.GetValue("colorList", typeof(Color[]));

                    this._repeatColStart = (info.GetInt32("repeatColStart"));
                    this._repeatColEnd = (info.GetInt32("repeatColEnd"));
                    this._repeatRowStart = (info.GetInt32("repeatRowStart"));
                    this._repeatRowEnd = (info.GetInt32("repeatRowEnd"));
                    this._centering = (Centering)info.GetValue("center", typeof(Centering));
                    this._pagesTall = (info.GetInt32("pagesTall"));
                    this._pagesWide = (info.GetInt32("pagesWide"));
                }
                // Header and footer heights exist from version 4.
                if (saveVersion >= 4)
                {
                    this.headerHeight = (info.GetInt32("headerHeight"));
                    this.footerHeight = (info.GetInt32("footerHeight"));
                }

                // The span flag for best fit exists from version 7.
                if (saveVersion >= 7)
                {
                    this._bestFitWithSpan = (info.GetBoolean("bestFitWithSpan"));
                
                }
            }

            // Read for both layouts: duplex, copies, enhanced preview and the page setup button
            // exist from version 8.
            if (saveVersion >= 8)
            {
                // Duplex is stored as the enum object and copies as Int16, matching what
                // GetObjectData adds.
                this._duplex = (System.Drawing.Printing.Duplex)info.GetValue("Duplex", typeof(System.Drawing.Printing.Duplex));
                this._copies = info.GetInt16("Copies");
                this._enhancePreview = info.GetBoolean("EnhancePreview");
                this._showPageSetupButton = info.GetBoolean("ShowPageSetupButton");
            }

            // following info is not serialized
            headerRect = new System.Drawing.RectangleF(0, 0, 0, 0);
            footerRect = new RectangleF(0, 0, 0, 0);
            titleRect = new System.Drawing.RectangleF(0, 0, 0, 0);
            subtitleRect = new RectangleF(0, 0, 0, 0);
            columnHeaderRect = new System.Drawing.RectangleF(0, 0, 0, 0);
            rowHeaderRect = new System.Drawing.RectangleF(0, 0, 0, 0);
            colFooterRect = new System.Drawing.RectangleF(0, 0, 0, 0);
            rowFooterRect = new System.Drawing.RectangleF(0, 0, 0, 0);
            printOffsetCol = 0;
            printOffsetRow = 0;
            printOffsetCol2 = 0;
            printOffsetRow2 = 0;
            titleRect2 = subtitleRect2 = columnHeaderRect2 = rowHeaderRect2 = colFooterRect2 = rowFooterRect2 = RectangleF.Empty;
            printOffsetCol3 = 0;
            titleRect3 = subtitleRect3 = columnHeaderRect3 = rowHeaderRect3 = colFooterRect3 = rowFooterRect3 = RectangleF.Empty;
            printOffsetRow3 = 0;
            printState = null;

            // pageNumber is recomputed from the start page, replacing the saved page value read
            // above.
            pageNumber = this._pageStart == -1 ? 0 : this._pageStart - 1;
            // PDF keys are optional in every version; if any is missing, all four fall back to no
            // PDF output, a new file written to file, and an empty name.
            try
            {
                this._printToPdf = info.GetBoolean("printToPdf");
                this._pdfWriteMode = (PdfWriteMode)info.GetInt32("pdfWriteMode");
                this._pdfWriteTo = (PdfWriteTo)info.GetInt32("pdfWriteTo");
                this._pdfFileName = info.GetString("pdfFileName");
            }
            catch (SerializationException)
            {
                this._pdfFileName = string.Empty;
                _printToPdf = false;
                _pdfWriteMode = PdfWriteMode.New;
                _pdfWriteTo = PdfWriteTo.File;
            }
            // Outline clipping exists from version 9.
            if (saveVersion > 8)
            {
                this._outlineBorderClipped = info.GetBoolean("outlineBorderClipped");
            }
            // Version 10, the current one, added collation and the first-page and even-page
            // headers, footers, images, colors and option flags.
            if (saveVersion > 9)
            {
                this._collated = info.GetBoolean("Collated");
                this.firstImages = (Image[])info.GetValue("firstImgList", typeof(Image[]));
                this.evenImages = (Image[])info.GetValue("evenImgList", typeof(Image[]));
                this.firstColors = (Color[])info.GetValue("firstColorList", typeof(Color[]));
                this.evenColors = (Color[])info.GetValue("evenColorList", typeof(Color[]));

                this._firstFooter = info.GetString("firstFooter");
                this._evenFooter = info.GetString("evenFooter");
                this._firstHeader = info.GetString("firstHeader");
                this._evenHeader = info.GetString("evenHeader");
                this._useDifferentOddAndEvenPagesHeaderFooter = info.GetBoolean("oddAndEvenPagesHeaderFooter");
                this._useDifferentFirstPageHeaderFooter = info.GetBoolean("differentFirstPageHeaderFooter");
                this._scaleWithDocHeaderFooter = info.GetBoolean("scaleWithDocHeaderFooter");
            }
        }

        /// <summary>
        /// Writes the named-key layout with the current saveVersion. Values are taken through the
        /// public properties, so with a sheet attached the saved state is what the worksheet page
        /// setup holds. The PDF stream, PDF security, quality mode and no-printer setting are not
        /// written, and the compact keys are never produced.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The constructor uses this number to decide which keys it may read.
            info.AddValue("saveVersion", PrintInfo._saveVersion);
            info.AddValue("abortMessage", this.AbortMessage);
            info.AddValue("bestFitCols", this.BestFitCols);
            info.AddValue("bestFitRows", this.BestFitRows);
            info.AddValue("bestFitWithSpan", this.BestFitWithSpan);
            info.AddValue("border", ShowBorder);
            info.AddValue("col1", col1);
            info.AddValue("col2", col2);
            info.AddValue("colEnd", ColEnd);
            // The tri-state enum is stored, matching the read for version 4 and later.
            info.AddValue("colHeaders", ShowColumnHeader);
            info.AddValue("colFooters", ShowColumnFooter);
            info.AddValue("showColumnFooterEachPage", ShowColumnFooterEachPage);
            info.AddValue("color", ShowColor);
            info.AddValue("colStart", ColStart);
            info.AddValue("firstPageNum", this.FirstPageNumber);
            info.AddValue("scaleWithDocHeaderFooter", this.ScaleWithDocHeaderFooter);
            info.AddValue("oddAndEvenPagesHeaderFooter", OddAndEvenPagesHeaderFooter);
            info.AddValue("differentFirstPageHeaderFooter", DifferentFirstPageHeaderFooter);
            info.AddValue("firstFooter", FirstFooter);
            info.AddValue("evenFooter", EvenFooter);
            info.AddValue("footer", this.Footer);
            info.AddValue("grid", this.ShowGrid);
            info.AddValue("firstHeader", FirstHeader);
            info.AddValue("evenHeader", EvenHeader);
            info.AddValue("header", this.Header);
            info.AddValue("jobName", this.JobName);
            // The margin captures its current values before it is stored as an object.
            if (Margin != null)
            {
                Margin.CaptureValues();
            }
            info.AddValue("margin", this.Margin);
            info.AddValue("orientation", this.Orientation);
            // Saved for completeness; on read it is overwritten by the start-page calculation.
            info.AddValue("page", this.pageNumber);
            info.AddValue("pageStart", this.PageStart);
            info.AddValue("pageEnd", this.PageEnd);
            info.AddValue("pageOrder", this.PageOrder);
            info.AddValue("preview", this.Preview);
            info.AddValue("printer", this.Printer);
            info.AddValue("row1", this.row1);
            info.AddValue("row2", this.row2);
            info.AddValue("rowEnd", this.RowEnd);
            info.AddValue("rowHeaders", ShowRowHeader);
            info.AddValue("rowStart", this.RowStart);
            // The rule collection is stored as an object graph, default rules included.
            info.AddValue("rules", this._smartPrintRulesCollection);
            info.AddValue("shadows", this.ShowShadows);
            info.AddValue("showDialog", this.ShowPrintDialog);
            info.AddValue("tempcol1", this.tempCol1);
            info.AddValue("temprow1", this.tempRow1);
            info.AddValue("type", this._printType);
            // Stored under the names the constructor reads from version 8 on.
            info.AddValue("Duplex", this.Duplex);
            info.AddValue("Copies", this._copies);
            info.AddValue("EnhancePreview", this.EnhancePreview);
            info.AddValue("ShowPageSetupButton", this.ShowPageSetupButton);
            info.AddValue("useBestFitCols", this.useBestFitCols);
            info.AddValue("useMax", UseMax);
            info.AddValue("useSmartPrint", UseSmartPrint);
            info.AddValue("zoomFactor", ZoomFactor);
            info.AddValue("notes", this.PrintNotes);
            info.AddValue("objects", this.printShapes);
            info.AddValue("opacity", this.Opacity);
            info.AddValue("paperSrc", this.PaperSource);
            // The paper size is split into name, width, height and raw kind, which the constructor
            // reassembles; a null name marks that no size was held.
            System.Drawing.Printing.PaperSize ps = PaperSize;
            if (ps != null)
            {
                info.AddValue("paperSizeName", ps.PaperName);
                info.AddValue("paperSizeWidth", ps.Width);
                info.AddValue("paperSizeHeight", ps.Height);
                info.AddValue("paperSizeRawKind", ps.RawKind);
            }
            else
            {
                info.AddValue("paperSizeName", null);
            }
            // Image and color arrays are stored as objects and may be null.
            info.AddValue("firstImgList", this.firstImages);
            info.AddValue("evenImgList", this.evenImages);
            info.AddValue("imgList", this.images);
            info.AddValue("firstColorList", this.firstColors);
            info.AddValue("evenColorList", this.evenColors);
            info.AddValue("colorList", this.colors);
            info.AddValue("repeatColStart", RepeatColStart);
            info.AddValue("repeatColEnd", RepeatColEnd);
            info.AddValue("repeatRowStart", RepeatRowStart);
            info.AddValue("repeatRowEnd", RepeatRowEnd);
            info.AddValue("center", this.Centering);
            info.AddValue("pagesTall", SmartPrintPagesTall);
            info.AddValue("pagesWide", SmartPrintPagesWide);
            info.AddValue("headerHeight", HeaderHeight);
            info.AddValue("footerHeight", FooterHeight);
            // PDF settings are written under the keys the constructor reads inside its optional
            // block.
            info.AddValue("pdfFileName", _pdfFileName);
            info.AddValue("printToPdf", this._printToPdf);
            // PDF enums are written as Int32 to match the GetInt32 reads in the constructor.
            info.AddValue("pdfWriteMode", (Int32)_pdfWriteMode);
            info.AddValue("pdfWriteTo", (Int32)_pdfWriteTo);
            info.AddValue("outlineBorderClipped", OutlineBorderClipped);
            info.AddValue("Collated", Collated);
        }

        /// <summary>
        /// Create a copy object of this object and copy all values to it.
        /// </summary>
        public virtual object Clone()
        {
            // The copy has no sheet attached and shares the margin, rule collection, image and
            // color arrays, PDF stream and PDF security with the source, because CopyFrom assigns
            // references.
            PrintInfo _isModified = new PrintInfo(this);
            return _isModified;
        }

        /// <summary>
        /// Does nothing unless o is a PrintInfo. Values are copied mostly through the setters, so
        /// when this object is attached they also land in its worksheet. Layout state is reset, and
        /// reference-type settings are shared with the source instead of being duplicated.
        /// </summary>
        public virtual void CopyFrom(object o)
        {
            if (o is PrintInfo)
            {
                PrintInfo src = (PrintInfo)o;

                this.PdfSecurity = src.PdfSecurity;
                this._useDifferentOddAndEvenPagesHeaderFooter = src.OddAndEvenPagesHeaderFooter;
                this._useDifferentFirstPageHeaderFooter = src.DifferentFirstPageHeaderFooter;
                this._scaleWithDocHeaderFooter = src.ScaleWithDocHeaderFooter;
                this.FirstHeader = src.FirstHeader;
                this.EvenHeader = src.EvenHeader;
                this.Header = src.Header;
                this.FirstFooter = src.FirstFooter;
                this.EvenFooter = src.EvenFooter;
                this.Footer = src.Footer;
                this.JobName = src.JobName;
                // Margin is assigned by reference. With this object attached, the setter detaches
                // the old margin and attaches this same instance to this worksheet.
                this.Margin = src.Margin;
                this.Orientation = src.Orientation;
                this.PageOrder = src.PageOrder;
                ShowBorder = src.ShowBorder;
                this.ShowColumnHeader = src.ShowColumnHeader;
                this.ShowColumnFooter = src.ShowColumnFooter;
                this.ShowColumnFooterEachPage = src.ShowColumnFooterEachPage;
                this.ShowColor = src.ShowColor;
                this.ShowGrid = src.ShowGrid;
                this.ShowRowHeader = src.ShowRowHeader;
                this.ShowShadows = src.ShowShadows;
                this.UseMax = src.UseMax;
                this.ColStart = src.ColStart;
                this.ColEnd = src.ColEnd;
                this.RowStart = src.RowStart;
                this.RowEnd = src.RowEnd;
                this.PageStart = src.PageStart;
                this.PageEnd = src.PageEnd;
                this._useSmartPrint = src.UseSmartPrint;
                this.FirstPageNumber = src.FirstPageNumber;
                this.ZoomFactor = src.ZoomFactor;
                this.Printer = src.Printer;
                this.Preview = src.Preview;
                this.ShowPrintDialog = src.ShowPrintDialog;
                _printType = src._printType;
                this.BestFitCols = src.BestFitCols;
                this.BestFitRows = src.BestFitRows;
                this.Duplex = src.Duplex;
                this._copies = src.Copies;
                this._enhancePreview = src._enhancePreview;
                this.ShowPageSetupButton = src.ShowPageSetupButton;
                BestFitWithSpan = src.BestFitWithSpan;
                this._abortMessage = src._abortMessage;
                // A source without rules gives the default three-rule set; otherwise the same
                // collection instance is shared by both objects.
                if (src._smartPrintRulesCollection == null)
                {
                    this._smartPrintRulesCollection = new SmartPrintRulesCollection();
                    this._smartPrintRulesCollection.Add(new LandscapeRule());
                    this._smartPrintRulesCollection.Add(new ScaleRule());
                    this._smartPrintRulesCollection.Add(new BestFitColumnRule());
                }
                else
                {
                    this._smartPrintRulesCollection = src._smartPrintRulesCollection;
                }
                Opacity = src.Opacity;
                this.PrintNotes = src.PrintNotes;
                PaperSource = src.PaperSource;
                // Read through the source's getter, which may rebuild the size from the source
                // worksheet's paper kind.
                PaperSize = src.PaperSize;
                printShapes = src.printShapes;
                this.Images = src.Images;
                this.Colors = src.Colors;
                this.firstColors = src.firstColors;
                this.firstImages = src.firstImages;
                this.evenColors = src.evenColors;
                this.evenImages = src.evenImages;
                this.RepeatColStart = src.RepeatColStart;
                this.RepeatColEnd = src.RepeatColEnd;
                this.RepeatRowStart = src.RepeatRowStart;
                this.RepeatRowEnd = src.RepeatRowEnd;
                this.Centering = src.Centering;
                this.SmartPrintPagesTall = src.SmartPrintPagesTall;
                this.SmartPrintPagesWide = src.SmartPrintPagesWide;
                this.HeaderHeight = src.HeaderHeight;
                this.FooterHeight = src.FooterHeight;
                // Layout rectangles, offsets and print state are reset rather than copied.
                headerRect = new System.Drawing.RectangleF(0, 0, 0, 0);
                footerRect = new RectangleF(0, 0, 0, 0);
                titleRect = new System.Drawing.RectangleF(0, 0, 0, 0);
                subtitleRect = new RectangleF(0, 0, 0, 0);
                columnHeaderRect = new System.Drawing.RectangleF(0, 0, 0, 0);
                rowHeaderRect = new System.Drawing.RectangleF(0, 0, 0, 0);
                colFooterRect = new System.Drawing.RectangleF(0, 0, 0, 0);
                rowFooterRect = new System.Drawing.RectangleF(0, 0, 0, 0);
                printOffsetCol = 0;
                printOffsetRow = 0;
                titleRect2 = subtitleRect2 = columnHeaderRect2 = rowHeaderRect2 = colFooterRect2 = rowFooterRect2 = RectangleF.Empty;
                titleRect3 = subtitleRect3 = columnHeaderRect3 = rowHeaderRect3 = colFooterRect3 = rowFooterRect3 = RectangleF.Empty;
                printOffsetCol3 = printOffsetRow3 = 0;
                printOffsetCol2 = 0;
                printOffsetRow2 = 0;
                printState = null;
                // pageNumber follows the source's start page field: 3 gives 2 and -1 gives 0.
                this.pageNumber = src._pageStart == -1 ? 0 : src._pageStart - 1;
                this.useBestFitCols = false;
                this._pdfFileName = src._pdfFileName;
                this._printToPdf = src._printToPdf;
                this._pdfStream = src._pdfStream;
                this._pdfWriteMode = src._pdfWriteMode;
                this._pdfWriteTo = src._pdfWriteTo;
                this._pdfSecurity = src._pdfSecurity;
                _outlineBorderClipped = src._outlineBorderClipped;
                // Collated is copied last; with a sheet attached it goes to both the page setup
                // and the field.
                Collated = src.Collated;
            }
        }

        #region Customized Properties
        [FpDescription("PrintInfo.SmartPrintRules")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public SmartPrintRulesCollection SmartPrintRules
        {
            get
            {
                return this._smartPrintRulesCollection;
            }
            set
            {
                // Null restores the default Landscape, Scale and BestFitColumn rules instead of
                // storing null.
                if (value == null)
                {
                    this._smartPrintRulesCollection = new SmartPrintRulesCollection();
                    this._smartPrintRulesCollection.Add(new LandscapeRule());
                    this._smartPrintRulesCollection.Add(new ScaleRule());
                    this._smartPrintRulesCollection.Add(new BestFitColumnRule());
                    return;
                }
                this._smartPrintRulesCollection = value;
            }
        }

        /// <summary>
        /// When attached to a sheet whose paper size is a named kind, the answer is true unless the
        /// sheet holds the -1 no-size value. A Custom sheet size, or no sheet at all, falls back to
        /// whether a size object is held.
        /// </summary>
        internal bool ShouldSerializePaperSize()
        {
            if (sheetHost != null)
            {
                if (sheetHost.PageSetup.PaperSize != GrapeCity.Spreadsheet.Printing.PaperSize.Custom)
                {
                    return sheetHost.PageSetup.PaperSize != (GrapeCity.Spreadsheet.Printing.PaperSize)(-1);
                }
            }
            return paperSizeValue != null;
        }

        /// <summary>
        /// Designer hook found by its ShouldSerialize name; the rules are serialized only when they
        /// differ from the default set.
        /// </summary>
        protected bool ShouldSerializeSmartPrintRules()
        {
            return this.HasCustomSmartRules();
        }

        /// <summary>
        /// The default set is exactly three rules: a LandscapeRule, a ScaleRule from 1 down to 0.6
        /// in steps of 0.1, and a BestFitColumnRule, each with ResetOption.OnResetAll. Any other
        /// count, order, type, option or scale value counts as custom, for example a fourth rule or
        /// a ScaleRule ending at 0.5.
        /// </summary>
        internal bool HasCustomSmartRules()
        {
            bool flag = false;
            if (this._smartPrintRulesCollection.Count != 3)
            {
                flag = true;
            }
            else
            {
                if (!(this._smartPrintRulesCollection[0] is LandscapeRule) || this._smartPrintRulesCollection[0].ResetOption != ResetOption.OnResetAll)
                {
                    flag = true;
                }
                // The three scale values are compared exactly as floats against 1, 0.6 and 0.1.
                if (!(this._smartPrintRulesCollection[1] is ScaleRule) || this._smartPrintRulesCollection[1].ResetOption != ResetOption.OnResetAll || ((ScaleRule)this._smartPrintRulesCollection[1]).StartFactor != 1f || ((ScaleRule)this._smartPrintRulesCollection[1]).EndFactor != 0.6f || ((ScaleRule)this._smartPrintRulesCollection[1]).Interval != 0.1f)
                {
                    flag = true;
                }
                if (!(this._smartPrintRulesCollection[2] is BestFitColumnRule) || this._smartPrintRulesCollection[2].ResetOption != ResetOption.OnResetAll)
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// Mirrors the page setup's ScaleWithDocHeaderFooter while a sheet is attached, and the
        /// field otherwise.
        /// </summary>
        internal bool ScaleWithDocHeaderFooter
        {
            get
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup;
                    return pageSetup.ScaleWithDocHeaderFooter;
                }
                return this._scaleWithDocHeaderFooter;
            }
            set
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup;
                    pageSetup.ScaleWithDocHeaderFooter = value;
                }
                this._scaleWithDocHeaderFooter = value;
            }
        }

        /// <summary>
        /// Returns the original text stored with the page setup when there is one. Otherwise it
        /// rebuilds a code string from the left, center and right sections, each prefixed with
        /// &amp;L, &amp;C or &amp;R and left out when empty, and passes it to BuildHeaderFooterText
        /// with new color and image lists that are discarded afterwards. A left section Page and
        /// right section Total give &amp;LPage&amp;RTotal.
        /// </summary>
        internal string GetHeaderFooterText(GrapeCity.Spreadsheet.Printing.IPageSetup headerFooter, Boolean isHeader)
        {
            // The cast expects a concrete PageSetup; the main page setup and its FirstPage and
            // EvenPage parts are all passed here.
            string pageCodeHeaderFooter = ((GrapeCity.Spreadsheet.Printing.PageSetup)headerFooter).GetHeaderFooter(isHeader, true);

            if (!string.IsNullOrEmpty(pageCodeHeaderFooter))
            {
                return pageCodeHeaderFooter;
            }
            else
            {
                System.Text.StringBuilder headerBuilder = new System.Text.StringBuilder();
                // Sections come from the header or footer side depending on isHeader, appended in
                // left, center, right order.
                AppendFTHeaderFooter(headerBuilder, isHeader ? headerFooter.LeftHeader : headerFooter.LeftFooter, "&L");
                AppendFTHeaderFooter(headerBuilder, isHeader ? headerFooter.CenterHeader : headerFooter.CenterFooter, "&C");
                AppendFTHeaderFooter(headerBuilder, isHeader ? headerFooter.RightHeader : headerFooter.RightFooter, "&R");
                List<Color> colorList = new List<Color>();
                List<Image> imageList = new List<Image>();
                return SpreadExcelBridge.BuildHeaderFooterText(headerBuilder.ToString(), headerFooter, isHeader, colorList, imageList, false);
            }
        }

        /// <summary>
        /// With a sheet attached, the getter returns the worksheet's first-page header through
        /// GetHeaderFooterText. The setter converts codes using FirstImages and FirstColors as they
        /// are at that moment and stores both forms on the FirstPage part; the field is updated
        /// either way.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("PrintInfo.FirstHeader")]
        public string FirstHeader
        {
            get
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup.FirstPage;
                    return GetHeaderFooterText(pageSetup, true);
                }
                return this._firstHeader;
            }
            set
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup.FirstPage;
                    string headerFooter = SpreadExcelBridge.ConvertHeaderFooterCodes(value, this, false, FirstImages, FirstColors, pageSetup, true);
                    pageSetup.SetHeaderFooter(headerFooter, value, true);
                }
                this._firstHeader = value;
            }
        }

        /// <summary>
        /// Same as FirstHeader, but on the EvenPage part with EvenImages and EvenColors.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("PrintInfo.EvenHeader")]
        public string EvenHeader
        {
            get
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup.EvenPage;
                    return GetHeaderFooterText(pageSetup, true);
                }
                return this._evenHeader;
            }
            set
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup.EvenPage;
                    string headerFooter = SpreadExcelBridge.ConvertHeaderFooterCodes(value, this, false, EvenImages, EvenColors, pageSetup, true);
                    pageSetup.SetHeaderFooter(headerFooter, value, true);
                }
                this._evenHeader = value;
            }
        }

        /// <summary>
        /// Main header on the page setup itself, converted with Images and Colors. Conversion
        /// happens when the text is set, so it uses whatever arrays are held at that moment.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("PrintInfo.Header")]
        public string Header
        {
            get
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup;
                    return GetHeaderFooterText(pageSetup, true);
                }
                return _header;
            }
            set
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup;
                    string headerFooter = SpreadExcelBridge.ConvertHeaderFooterCodes(value, this, false, Images, Colors, pageSetup, true);
                    pageSetup.SetHeaderFooter(headerFooter, value, true);
                }
                _header = value;
            }
        }

        /// <summary>
        /// First-page footer on the FirstPage part, converted with FirstImages and FirstColors.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("PrintInfo.FirstFooter")]
        public string FirstFooter
        {
            get
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup.FirstPage;
                    return GetHeaderFooterText(pageSetup, false);
                }
                return _firstFooter;
            }
            set
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup.FirstPage;
                    string headerFooter = SpreadExcelBridge.ConvertHeaderFooterCodes(value, this, false, FirstImages, FirstColors, pageSetup, false);
                    pageSetup.SetHeaderFooter(headerFooter, value, false);

                }
                _firstFooter = value;
            }
        }

        /// <summary>
        /// Mirrors the page setup flag while attached; ApplyToSheetPageSetup also writes it.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.DifferentFirstPageHeaderFooter")]
        public bool DifferentFirstPageHeaderFooter
        {
            get
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup;
                    return pageSetup.DifferentFirstPageHeaderFooter;
                }
                return this._useDifferentFirstPageHeaderFooter;
            }
            set
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup;
                    pageSetup.DifferentFirstPageHeaderFooter = value;
                }
                _useDifferentFirstPageHeaderFooter = value;
            }
        }

        /// <summary>
        /// Mirrors the odd/even flag of the page setup while attached.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.OddAndEvenPagesHeaderFooter")]
        public bool OddAndEvenPagesHeaderFooter
        {
            get
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup;
                    return pageSetup.OddAndEvenPagesHeaderFooter;
                }
                return this._useDifferentOddAndEvenPagesHeaderFooter;
            }
            set
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup;
                    pageSetup.OddAndEvenPagesHeaderFooter = value;
                }
                this._useDifferentOddAndEvenPagesHeaderFooter = value;
            }
        }

        /// <summary>
        /// Even-page footer on the EvenPage part, converted with EvenImages and EvenColors.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("PrintInfo.EvenFooter")]
        public string EvenFooter
        {
            get
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup.EvenPage;
                    return GetHeaderFooterText(pageSetup, false);
                }
                return _evenFooter;
            }
            set
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup.EvenPage;
                    string headerFooter = SpreadExcelBridge.ConvertHeaderFooterCodes(value, this, false, EvenImages, EvenColors, pageSetup, false);
                    pageSetup.SetHeaderFooter(headerFooter, value, false);
                }
                _evenFooter = value;
            }
        }

        /// <summary>
        /// Main footer on the page setup itself, converted with Images and Colors.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("PrintInfo.Footer")]
        public string Footer
        {
            get
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup;
                    return GetHeaderFooterText(pageSetup, false);
                }
                return _footer;
            }
            set
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup;
                    string headerFooter = SpreadExcelBridge.ConvertHeaderFooterCodes(value, this, false, Images, Colors, pageSetup, false);
                    pageSetup.SetHeaderFooter(headerFooter, value, false);
                }
                _footer = value;
            }
        }

        /// <summary>
        /// Appends the section code held in strCenter followed by the text in strLeft, and nothing
        /// when the text is null or empty, so empty sections leave no code behind.
        /// </summary>
        void AppendFTHeaderFooter(System.Text.StringBuilder stRet, String strLeft, String strCenter)
        {
            if (!String.IsNullOrEmpty(strLeft))
            {
                stRet.Append(strCenter);
                stRet.Append(strLeft);
            }
        }

        [DefaultValue(null)]
        [FpDescription("PrintInfo.AbortMessage")]
        public string AbortMessage
        {
            get
            {
                return this._abortMessage;
            }
            set
            {
                // An empty string is stored as null, so the getter never returns an empty string.
                if (value != null && value.Length == 0)
                {
                    this._abortMessage = null;
                    return;
                }
                this._abortMessage = value;
            }
        }

        /// <summary>
        /// From an attached sheet, the UnlimitedPages value reads as int.MaxValue. The setter
        /// passes values to the sheet unchanged.
        /// </summary>
        [DefaultValue(1)]
        [FpDescription("PrintInfo.PagesTall")]
        public int SmartPrintPagesTall
        {
            get
            {
                if (sheetHost != null)
                {
                    int pagesTall = this.sheetHost.PageSetup.FitToPagesTall;
                    if (pagesTall == UnlimitedPages)
                    {
                        pagesTall = int.MaxValue;
                    }

                    // Math.Max turns any other negative value into 0: -1 gives 0, 3 stays 3.
                    return Math.Max(0, pagesTall);
                }
                return this._pagesTall;
            }
            set
            {
                if (sheetHost != null)
                {
                    this.sheetHost.PageSetup.FitToPagesTall = value;
                }
                this._pagesTall = value;
            }
        }

        /// <summary>
        /// Same mapping as SmartPrintPagesTall for the width count: UnlimitedPages gives
        /// int.MaxValue, other negatives give 0.
        /// </summary>
        [DefaultValue(1)]
        [FpDescription("PrintInfo.PagesWide")]
        public int SmartPrintPagesWide
        {
            get
            {
                if (sheetHost != null)
                {
                    int pagesWide = this.sheetHost.PageSetup.FitToPagesWide;
                    if (pagesWide == UnlimitedPages)
                    {
                        pagesWide = int.MaxValue;
                    }
                    return Math.Max(0, pagesWide);
                }
                return this._pagesWide;
            }
            set
            {
                if (sheetHost != null)
                {
                    this.sheetHost.PageSetup.FitToPagesWide = value;
                }
                this._pagesWide = value;
            }
        }

        /// <summary>
        /// With a sheet attached, the value is rebuilt from the two center flags: both on gives
        /// Both, only horizontal gives Horizontal, only vertical gives Vertical, neither gives
        /// None.
        /// </summary>
        [DefaultValue(Centering.None)]
        [FpDescription("PrintInfo.Centering")]
        public Centering Centering
        {
            get
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup;
                    if (pageSetup.CenterHorizontally)
                    {
                        if (pageSetup.CenterVertically)
                            return Centering.Both;
                        else
                            return Centering.Horizontal;
                    }
                    else if (pageSetup.CenterVertically)
                    {
                        return Centering.Vertical;
                    }
                    else
                        return Centering.None;
                }
                return _centering;
            }
            set
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup;
                    // Any value other than Vertical, Horizontal or Both clears both flags.
                    if (value == Centering.Vertical)
                    {
                        pageSetup.CenterHorizontally = false;
                        pageSetup.CenterVertically = true;
                    }
                    else if (value == Centering.Horizontal)
                    {
                        pageSetup.CenterVertically = false;
                        pageSetup.CenterHorizontally = true;
                    }
                    else if (value == Centering.Both)
                    {
                        pageSetup.CenterHorizontally = true;
                        pageSetup.CenterVertically = true;
                    }
                    else
                    {
                        pageSetup.CenterHorizontally = false;
                        pageSetup.CenterVertically = false;
                    }
                }
                _centering = value;
            }
        }


        /// <summary>
        /// Plain array properties with no sheet mirroring. The header and footer setters read them
        /// during conversion, so replacing an array later does not re-convert texts that were
        /// already set.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public Image[] FirstImages
        {
            get
            {
                return this.firstImages;
            }
            set
            {
                this.firstImages = value;
            }
        }

        [Browsable(false)]
        [DefaultValue(null)]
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


        [Browsable(false)]
        [DefaultValue(null)]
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

        [Browsable(false)]
        [DefaultValue(null)]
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

        [Browsable(false)]
        [DefaultValue(null)]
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


        [Browsable(false)]
        [DefaultValue(null)]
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
        /// With a sheet attached and title columns set, the sheet's first column is returned; if
        /// the sheet has none, the local field is returned.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RepeatColStart")]
        public int RepeatColStart
        {
            get
            {
                if (sheetHost != null)
                {
                    var allColumns = this.sheetHost.PageSetup.PrintTitleColumns;
                    if (!allColumns.IsEmpty())
                    {
                        return allColumns.Column;
                    }
                }
                return this._repeatColStart;
            }
            set
            {
                // Unchanged values are ignored. Otherwise the sheet reference is rebuilt with the
                // current end: both -1 clears it, and start 2 with end 4 gives Reference(-1, 2,
                // -1, 4).
                if (RepeatColStart != value)
                {
                    if (sheetHost != null)
                    {
                        int end = RepeatColEnd;
                        if (value == -1 && end == -1)
                        {
                            sheetHost.PageSetup.PrintTitleColumns = GrapeCity.Spreadsheet.Reference.Empty;
                        }
                        else
                        {
                            sheetHost.PageSetup.PrintTitleColumns = new GrapeCity.Spreadsheet.Reference(-1, value, -1, end);
                        }
                    }
                    this._repeatColStart = value;
                }
            }
        }

        /// <summary>
        /// An attached sheet without title columns reads as -1 rather than the field.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RepeatColEnd")]
        public int RepeatColEnd
        {
            get
            {
                if (sheetHost != null)
                {
                    var allColumns = this.sheetHost.PageSetup.PrintTitleColumns;
                    if (!allColumns.IsEmpty())
                    {
                        return allColumns.Column2;
                    }
                    return -1;
                }
                return this._repeatColEnd;
            }
            set
            {
                // Rebuilt with the current start; setting -1 while the start is also -1 clears the
                // sheet's title columns.
                if (RepeatColEnd != value)
                {
                    if (sheetHost != null)
                    {
                        var start = RepeatColStart;
                        if (value == -1 && start == -1)
                        {
                            sheetHost.PageSetup.PrintTitleColumns = GrapeCity.Spreadsheet.Reference.Empty;
                        }
                        else
                        {
                            sheetHost.PageSetup.PrintTitleColumns = new GrapeCity.Spreadsheet.Reference(-1, start, -1, value);
                        }

                    }
                    this._repeatColEnd = value;
                }
            }
        }

        /// <summary>
        /// Rows use the row slots of the reference; an attached sheet without title rows reads as
        /// -1.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RepeatRowStart")]
        public int RepeatRowStart
        {
            get
            {
                if (sheetHost != null)
                {
                    var allRows = this.sheetHost.PageSetup.PrintTitleRows;
                    if (!allRows.IsEmpty())
                    {
                        return allRows.Row;
                    }

                    return -1;
                }
                return this._repeatRowStart;
            }
            set
            {
                // Start 0 with end 1 gives Reference(0, -1, 1, -1); both -1 clears the sheet's
                // title rows.
                if (RepeatRowStart != value)
                {
                    if (sheetHost != null)
                    {
                        int end = RepeatRowEnd;
                        if (end == -1 && value == -1)
                        {
                            sheetHost.PageSetup.PrintTitleRows = GrapeCity.Spreadsheet.Reference.Empty;
                        }
                        else
                        {
                            sheetHost.PageSetup.PrintTitleRows = new GrapeCity.Spreadsheet.Reference(value, -1, end, -1);
                        }
                    }
                    this._repeatRowStart = value;
                }
            }
        }

        /// <summary>
        /// The last title row comes from the reference's Row2 slot.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RepeatRowEnd")]
        public int RepeatRowEnd
        {
            get
            {
                if (sheetHost != null)
                {
                    var allRows = this.sheetHost.PageSetup.PrintTitleRows;
                    if (!allRows.IsEmpty())
                    {
                        return allRows.Row2;
                    }

                    return -1;
                }

               return this._repeatRowEnd;
            }
            set
            {
                // Rebuilt with the current start row; -1 for both clears the title rows.
                if (RepeatRowEnd != value)
                {
                    if (sheetHost != null)
                    {
                        int start = RepeatRowStart;
                        if (start == -1 && value == -1)
                        {
                            sheetHost.PageSetup.PrintTitleRows = GrapeCity.Spreadsheet.Reference.Empty;
                        }
                        else
                        {
                            sheetHost.PageSetup.PrintTitleRows = new GrapeCity.Spreadsheet.Reference(start, -1, value, -1);
                        }
                    }
                    this._repeatRowEnd = value;
                }
            }
        }

        /// <summary>
        /// -1 by default and never mirrored to a sheet.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.HeaderHeight")]
        public int HeaderHeight
        {
            get
            {
                return this.headerHeight;
            }
            set
            {
                this.headerHeight = value;
            }
        }

        [DefaultValue(-1)]
        [FpDescription("PrintInfo.FooterHeight")]
        public int FooterHeight
        {
            get
            {
                return this.footerHeight;
            }
            set
            {
                this.footerHeight = value;
            }
        }

        [DefaultValue(null)]
        [FpDescription("PrintInfo.JobName")]
        public string JobName
        {
            get
            {
                return this._jobName;
            }
            set
            {
                this._jobName = value;
            }
        }

        /// <summary>
        /// The setter swaps which margin object is attached to the worksheet. Assigning null zeroes
        /// all six sheet margins unless the book's SpreadControl has ExcelCompatiblePrinting on, in
        /// which case the sheet keeps its margins.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [FpDescription("PrintInfo.Margin")]
        public PrintMargin Margin
        {
            get
            {
                return this._margin;
            }
            set
            {
                if (sheetHost != null)
                {
                    // The old margin is detached before the new one is attached with initializing
                    // set to true.
                    if (this._margin != null)
                    {
                        _margin.Detach();
                    }

                    if (value != null)
                    {
                        value.Attach(sheetHost, true);
                    }
                    else
                    {
                        var pageSetup = sheetHost.PageSetup;
                        var book = sheetHost.SpreadBook;
                        // A missing book or control is treated as the feature being off, so
                        // margins are zeroed.
                        RalraNo spread = book != null ? book.SpreadControl : null;
                        if (spread == null || !spread.Features.ExcelCompatiblePrinting)
                        {
                            pageSetup.BottomMargin = 0;
                            pageSetup.TopMargin = 0;
                            pageSetup.LeftMargin = 0;
                            pageSetup.RightMargin = 0;
                            pageSetup.HeaderMargin = 0;
                            pageSetup.FooterMargin = 0;
                        }
                    }
                    // With no UI manager on the book set, no refresh is requested.
                    if (sheetHost.BookSet.UIManager != null)
                    {
                        var ui = sheetHost.BookSet.UIManager;
                        ui.RefreshChartSheet(sheetHost, (GrapeCity.Spreadsheet.UI.ActionCategory)134217792);
                    }
                }
                _margin = value;
            }
        }

        /// <summary>
        /// Designer hook; the margin is serialized only when HasCustomMargin finds a changed value.
        /// </summary>
        protected bool ShouldSerializeMargin()
        {
            return HasCustomMargin();
        }

        /// <summary>
        /// Uses TypeDescriptor to walk each PrintMargin property that carries a
        /// DefaultValueAttribute and compares its current value with that default through Equals.
        /// The first difference returns true; properties without a default, or whose current value
        /// is null, are skipped.
        /// </summary>
        internal bool HasCustomMargin()
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(PrintMargin));
            DefaultValueAttribute defValue;
            object nowValue;
            foreach (PropertyDescriptor pd in properties)
            {
                defValue = (DefaultValueAttribute)pd.Attributes[typeof(DefaultValueAttribute)];
                nowValue = pd.GetValue(_margin);
                if (defValue != null && nowValue != null && !defValue.Value.Equals(nowValue))
                {
                    return true;
                }
            }
            return false;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeNoPrinterSetting()
        {
            // Nothing is serialized when the setting was never created or still equals
            // NoPrinterPrintInfo.Default.
            return _noPrinterPrintInfo != null && !_noPrinterPrintInfo.Equals(NoPrinterPrintInfo.Default);
        }

        /// <summary>
        /// With a sheet attached, the page setup's PageOrientation is cast straight to
        /// PrintOrientation, relying on matching numeric values.
        /// </summary>
        [DefaultValue(PrintOrientation.Auto)]
        [FpDescription("PrintInfo.Orientation")]
        public PrintOrientation Orientation
        {
            get
            {
                if (sheetHost == null)
                {
                    return _orientation;
                }
                return (PrintOrientation)sheetHost.PageSetup.Orientation;
            }
            set
            {
                if (sheetHost != null)
                {
                    sheetHost.PageSetup.Orientation = (GrapeCity.Spreadsheet.Printing.PageOrientation)value;
                }
                _orientation = value;
            }
        }


        /// <summary>
        /// Page order mirrors the sheet's Order value by the same kind of direct cast.
        /// </summary>
        [FpDescription("PrintInfo.PageOrder")]
        [DefaultValue(PrintPageOrder.Auto)]
        public PrintPageOrder PageOrder
        {
            get
            {
                if (sheetHost != null)
                {
                    return (PrintPageOrder)sheetHost.PageSetup.Order;
                }
                return _pageOrder;
            }
            set
            {
                if (sheetHost != null)
                {
                    sheetHost.PageSetup.Order = (GrapeCity.Spreadsheet.Printing.Order)value;
                }
                _pageOrder = value;
            }
        }

        /// <summary>
        /// Local only; not part of the worksheet page setup.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowBorder")]
        public bool ShowBorder
        {
            get
            {
                return this._showBorder;
            }
            set
            {
                this._showBorder = value;
            }
        }

        /// <summary>
        /// Local only; copied by reference in CopyFrom and written by neither serializer.
        /// </summary>
        [Browsable(false)]
        [FpDescription("PrintInfo.PdfSecurity")]
        [DefaultValue(null)]
        public PdfSecurity PdfSecurity
        {
            get
            {
                return _pdfSecurity;
            }
            set
            {
                _pdfSecurity = value;
            }
        }

        /// <summary>
        /// Local only; GetShowColumnFooter resolves it against a parent setting.
        /// </summary>
        [DefaultValue(PrintHeader.Inherit)]
        [FpDescription("PrintInfo.ShowColumnFooter")]
        public PrintHeader ShowColumnFooter
        {
            get
            {
                return this._showColumnFooter;
            }
            set
            {
                this._showColumnFooter = value;
            }
        }

        /// <summary>
        /// Read by ShouldPrintColumnFooterOnPage, which returns true at once when this is set.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowColumnFooterEachPage")]
        public bool ShowColumnFooterEachPage
        {
            get
            {
                return this._showColumnFooterEachPage;
            }
            set
            {
                this._showColumnFooterEachPage = value;
            }
        }

        /// <summary>
        /// Resolves the tri-state: Inherit returns parentSetting, Show returns true, any other
        /// value false.
        /// </summary>
        internal bool GetShowColumnFooter(bool parentSetting)
        {
            if (ShowColumnFooter == PrintHeader.Inherit)
            {
                return parentSetting;
            }
            else if (ShowColumnFooter == PrintHeader.Show)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The column footer is printed on every page unless it is limited to the last page of each
        /// column of pages. In OverThenDown order, that is the last row of pages. For example, with
        /// 3 across and 2 down, pages 4 to 6 (index 3 to 5, since 3*(2-1)=3 &lt; index+1)
        /// qualify. Otherwise, the page index plus one must be a multiple of pageCountAcross.
        /// pageCountAcross must be nonzero on that path, or the modulo throws.
        /// </summary>
        internal bool ShouldPrintColumnFooterOnPage()
        {
            if (_showColumnFooterEachPage) return true;
            if (PageOrder == PrintPageOrder.OverThenDown)
            {
                // With 2 across and 3 down, 2*(3-1)=4, so page indexes 4 and 5 qualify.
                if (pageCountAcross * (pageCountDown - 1) < pageNumber + 1)
                    return true;
                else
                    return false;
            }
            else
            {
                // Every order other than OverThenDown, Auto included, takes this branch; with 3
                // across, page indexes 2, 5 and 8 qualify.
                if ((pageNumber + 1) % pageCountAcross == 0)
                    return true;
                else
                    return false;
            }

        }

        /// <summary>
        /// An attached sheet stores the tri-state as a nullable bool: null reads as Inherit, true
        /// as Show and false as Hide, and the setter maps back the same way.
        /// </summary>
        [DefaultValue(PrintHeader.Inherit)]
        [FpDescription("PrintInfo.ShowColumnHeader")]
        public PrintHeader ShowColumnHeader
        {
            get
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup;
                    if (pageSetup.PrintColumnHeader.HasValue)
                    {
                        return  pageSetup.PrintColumnHeader.Value ? PrintHeader.Show : PrintHeader.Hide;
                    }
                    return PrintHeader.Inherit;
                }
                return _showColumnHeader;
            }
            set
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup;
                    if (value == PrintHeader.Inherit)
                    {
                        pageSetup.PrintColumnHeader = null;
                    }
                    else
                    {
                        pageSetup.PrintColumnHeader = (value == PrintHeader.Show);
                    }
                }
                this._showColumnHeader = value;
            }
        }

        /// <summary>
        /// Bool view hidden from the designer. Reading resolves Inherit as true, and writing always
        /// stores Show or Hide, so Inherit cannot be set through it.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowColumnHeaders")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowColumnHeaders
        {
            get
            {
                return GetShowColumnHeader(true);
            }
            set
            {
                SetShowColumnHeader(value);
            }
        }

        /// <summary>
        /// Inherit returns parentSetting, Show returns true and any other value false.
        /// </summary>
        internal bool GetShowColumnHeader(bool parentSetting)
        {
            if (ShowColumnHeader == PrintHeader.Inherit)
            {
                return parentSetting;
            }
            else if (ShowColumnHeader == PrintHeader.Show)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Maps a bool to Show or Hide through the ShowColumnHeader setter, so an attached sheet is
        /// updated too.
        /// </summary>
        internal void SetShowColumnHeader(bool value)
        {
            if (value)
                ShowColumnHeader = PrintHeader.Show;
            else
                ShowColumnHeader = PrintHeader.Hide;
        }

        /// <summary>
        /// Local only; not mirrored to the sheet.
        /// </summary>
        [DefaultValue(System.Drawing.Printing.Duplex.Default)]
        [FpDescription("PrintInfo.Duplex")]
        public System.Drawing.Printing.Duplex Duplex
        {
            get
            {
                return _duplex;
            }
            set
            {
                _duplex = value;
            }
        }

        /// <summary>
        /// If EnhancePreview is set to true, the UI control supporting Page Layout is display at the time of print preview.
        /// </summary> 
        [DefaultValue(false)]
        [System.ComponentModel.Category("Behavior")]
        [FpDescription("RalraNo.ShowEnhancedPrintPreviewDialog")]
        public bool EnhancePreview
        {
            get
            {
                return this._enhancePreview;
            }
            set
            {
                if (_enhancePreview != value)
                {
                    this._enhancePreview = value;
                }
            }
        }

        /// <summary>
        /// When PrintToPDF is true, and ShowPageSetupButton is true, PageSetup button will be displayed in Print Preview Dialog on which you can change print setting.
        /// If you need to show PageSetup button, PrintToPDF should be set true.
        /// </summary> 
        [DefaultValue(false)]
        [System.ComponentModel.Category("Behavior")]
        [FpDescription("RalraNo.ShowPageSetupButton")]
        public bool ShowPageSetupButton
        {
            get
            {
                return this._showPageSetupButton;
            }
            set
            {
                if (this._showPageSetupButton != value)
                {
                    this._showPageSetupButton = value;
                }
            }
        }

        /// <summary>
        /// Internal. An attached sheet's copy count is narrowed to short on read.
        /// </summary>
        [DefaultValue(1)]
        [FpDescription("PrintInfo.Copies")]
        internal short Copies
        {
            get
            {
                if (sheetHost != null)
                {
                    return (short)sheetHost.PageSetup.NumberOfCopies;
                }
                return this._copies;
            }
            set
            {
                if (sheetHost != null)
                {
                    sheetHost.PageSetup.NumberOfCopies = value;
                }
                this._copies = value;
            }
        }

        /// <summary>
        /// Local only; written in the XML form but not by GetObjectData.
        /// </summary>
        [DefaultValue(PrintTitle.Inherit)]
        [FpDescription("PrintInfo.ShowTitle")]
        public PrintTitle ShowTitle
        {
            get
            {
                return this._showTitle;
            }
            set
            {
                this._showTitle = value;
            }
        }

        [DefaultValue(PrintTitle.Inherit)]
        [FpDescription("PrintInfo.ShowSubtitle")]
        public PrintTitle ShowSubtitle
        {
            get
            {
                return this._showSubtitle;
            }
            set
            {
                this._showSubtitle = value;
            }
        }

        /// <summary>
        /// An attached sheet stores the opposite flag, BlackAndWhite.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.ShowColor")]
        public bool ShowColor
        {
            get
            {
                if (sheetHost == null)
                {
                    return _color;
                }
                return !sheetHost.PageSetup.BlackAndWhite;
            }
            set
            {
                if (sheetHost != null)
                {
                    sheetHost.PageSetup.BlackAndWhite = !value;
                }
                _color = value;
            }
        }

        /// <summary>
        /// Mirrors PrintGridlines on an attached sheet.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowGrid")]
        public bool ShowGrid
        {
            get
            {
                if (sheetHost == null)
                {
                    return _grid;
                }
                return sheetHost.PageSetup.PrintGridlines;
            }
            set
            {
                if (sheetHost != null)
                {
                    sheetHost.PageSetup.PrintGridlines = value;
                }
                _grid = value;
            }
        }

        /// <summary>
        /// Same tri-state mapping as ShowColumnHeader, on the page setup's PrintRowHeader.
        /// </summary>
        [DefaultValue(PrintHeader.Inherit)]
        [FpDescription("PrintInfo.ShowRowHeader")]
        public PrintHeader ShowRowHeader
        {
            get
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup;
                    if (pageSetup.PrintRowHeader.HasValue)
                    {
                        return pageSetup.PrintRowHeader.Value ? PrintHeader.Show : PrintHeader.Hide;
                    }
                    return PrintHeader.Inherit;
                }
                return _showRowHeader;
            }
            set
            {
                if (sheetHost != null)
                {
                    var pageSetup = this.sheetHost.PageSetup;
                    if (value == PrintHeader.Inherit)
                    {
                        pageSetup.PrintRowHeader = null;
                    }
                    else
                    {
                        pageSetup.PrintRowHeader = (value == PrintHeader.Show);
                    }
                }
                this._showRowHeader = value;
            }
        }

        /// <summary>
        /// Bool view hidden from the designer; Inherit reads as true, and writes store only Show or
        /// Hide.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowRowHeaders")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowRowHeaders
        {
            get
            {
                return GetShowRowHeader(true);
            }
            set
            {
                SetShowRowHeader(value);
            }
        }

        /// <summary>
        /// Inherit returns parentSetting, Show returns true and any other value false.
        /// </summary>
        internal bool GetShowRowHeader(bool parentSetting)
        {
            if (ShowRowHeader == PrintHeader.Inherit)
            {
                return parentSetting;
            }
            else if (ShowRowHeader == PrintHeader.Show)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Maps a bool to Show or Hide through the ShowRowHeader setter.
        /// </summary>
        internal void SetShowRowHeader(bool value)
        {
            if (value)
                ShowRowHeader = PrintHeader.Show;
            else
                ShowRowHeader = PrintHeader.Hide;
        }

        [DefaultValue(true)]
        [FpDescription("PrintInfo.ShowShadows")]
        public bool ShowShadows
        {
            get
            {
                return this._showShadows;
            }
            set
            {
                this._showShadows = value;
            }
        }

        /// <summary>
        /// Local only; not mirrored to the sheet.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("PrintInfo.UseMax")]
        public bool UseMax
        {
            get
            {
                return this._useMax;
            }
            set
            {
                this._useMax = value;
            }
        }

        [DefaultValue(PrintType.All)]
        [FpDescription("PrintInfo.PrintType")]
        public PrintType PrintType
        {
            get
            {
                return this._printType;
            }
            set
            {
                this._printType = value;
            }
        }

        [DefaultValue(-1)]
        [FpDescription("PrintInfo.PageStart")]
        public int PageStart
        {
            get
            {
                return this._pageStart;
            }
            set
            {
                this._pageStart = value;
                // Keeps the zero-based pageNumber in step: 1 gives 0, 5 gives 4, and 0 or -1 give
                // 0.
                this.pageNumber = value < 1 ? 0 : value - 1;
            }
        }

        [DefaultValue(-1)]
        [FpDescription("PrintInfo.PageEnd")]
        public int PageEnd
        {
            get
            {
                return this._pageEnd;
            }
            set
            {
                this._pageEnd = value;
            }
        }

        /// <summary>
        /// Mirrors FitToPages on an attached sheet.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("PrintInfo.UseSmartPrint")]
        public bool UseSmartPrint
        {
            get
            {
                if (sheetHost != null)
                {
                    return this.sheetHost.PageSetup.FitToPages;
                }
                return _useSmartPrint;
            }
            set
            {
                if (sheetHost != null)
                {
                    this.sheetHost.PageSetup.FitToPages = value;
                }
                this._useSmartPrint = value;
            }
        }

        /// <summary>
        /// With a sheet attached, its print area reference is the source; an empty area reads as
        /// -1.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.ColStart")]
        public int ColStart
        {
            get
            {
                if (sheetHost != null)
                {
                    var printArea = this.sheetHost.PageSetup.PrintArea;
                    if (!printArea.IsEmpty())
                    {
                        return printArea.Column;
                    }
                    return -1;
                }
                return this._colStart;
            }
            set
            {
                // Rebuilds the sheet's print area around the new start. If this and the other
                // three bounds are -1 the area is cleared; an empty area gets Reference(-1, value,
                // -1, -1); otherwise the other bounds are kept, so rows 0 to 9 and columns 0 to 4
                // with ColStart 2 become Reference(0, 2, 9, 4).
                if (sheetHost != null)
                {
                    var printArea = this.sheetHost.PageSetup.PrintArea;

                    if (value == -1 && printArea.Column2 == -1 && printArea.Row == -1 && printArea.Row2 == -1)
                    {
                        this.sheetHost.PageSetup.PrintArea = GrapeCity.Spreadsheet.Reference.Empty;
                    }
                    else if (printArea.IsEmpty())
                    {
                        this.sheetHost.PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(-1, value, -1, -1);
                    }
                    else
                    {
                        this.sheetHost.PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(printArea.Row, value, printArea.Row2, printArea.Column2);
                    }
                }
                this._colStart = value;
            }
        }

        /// <summary>
        /// The last column comes from the reference's Column2 slot; an empty area reads as -1.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.ColEnd")]
        public int ColEnd
        {
            get
            {
                if (sheetHost != null)
                {
                    var printArea = this.sheetHost.PageSetup.PrintArea;
                    if (!printArea.IsEmpty())
                    {
                        return printArea.Column2;
                    }
                    return -1;
                }
                return this._colEnd;
            }
            set
            {
                // Same rule as ColStart for the last column: rows 0 to 9 and columns 0 to 4 with
                // ColEnd 7 become Reference(0, 0, 9, 7).
                if (sheetHost != null)
                {
                    var printArea = this.sheetHost.PageSetup.PrintArea;
                    if (value == -1 && printArea.Column == -1 && printArea.Row == -1 && printArea.Row2 == -1)
                    {
                        this.sheetHost.PageSetup.PrintArea = GrapeCity.Spreadsheet.Reference.Empty;
                    }
                    else if (printArea.IsEmpty())
                    {
                        this.sheetHost.PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(-1, -1, -1, value);
                    }
                    else
                    {
                        this.sheetHost.PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(printArea.Row, printArea.Column, printArea.Row2, value);
                    }
                }
                this._colEnd = value;
            }
        }

        /// <summary>
        /// The first row comes from the reference's Row slot; an empty area reads as -1.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RowStart")]
        public int RowStart
        {
            get
            {
                if (sheetHost != null)
                {
                    var printArea = this.sheetHost.PageSetup.PrintArea;
                    if (!printArea.IsEmpty())
                    {
                        return printArea.Row;
                    }
                    return -1;
                }
                return this._rowStart;
            }
            set
            {
                // Same rule for the first row: an empty area with RowStart 3 becomes Reference(3,
                // -1, -1, -1).
                if (sheetHost != null)
                {
                    var printArea = this.sheetHost.PageSetup.PrintArea;
                    if (value == -1 && printArea.Column == -1 && printArea.Column2 == -1 && printArea.Row2 == -1)
                    {
                        this.sheetHost.PageSetup.PrintArea = GrapeCity.Spreadsheet.Reference.Empty;
                    }
                    else if (printArea.IsEmpty())
                    {
                        this.sheetHost.PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(value, -1, -1, -1);
                    }
                    else
                    {
                        this.sheetHost.PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(value, printArea.Column, printArea.Row2, printArea.Column2);
                    }
                }
                this._rowStart = value;
            }
        }

        /// <summary>
        /// The last row comes from the reference's Row2 slot; an empty area reads as -1.
        /// </summary>
        [DefaultValue(-1)]
        [FpDescription("PrintInfo.RowEnd")]
        public int RowEnd
        {
            get
            {
                if (sheetHost != null)
                {
                    var printArea = this.sheetHost.PageSetup.PrintArea;
                    if (!printArea.IsEmpty())
                    {
                        return printArea.Row2;
                    }
                    return -1;
                }
                return this._rowEnd;
            }
            set
            {
                // Same rule for the last row: rows 0 to 9 and columns 0 to 4 with RowEnd 20 become
                // Reference(0, 0, 20, 4).
                if (sheetHost != null)
                {
                    var printArea = this.sheetHost.PageSetup.PrintArea;
                    if (value == -1 && printArea.Column == -1 && printArea.Column2 == -1 && printArea.Row == -1)
                    {
                        this.sheetHost.PageSetup.PrintArea =GrapeCity.Spreadsheet.Reference.Empty;
                    }
                    else if (printArea.IsEmpty())
                    {
                        this.sheetHost.PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(-1, -1, value, -1);
                    }
                    else
                    {
                        this.sheetHost.PageSetup.PrintArea = new GrapeCity.Spreadsheet.Reference(printArea.Row, printArea.Column, value, printArea.Column2);
                    }
                }
                this._rowEnd = value;
            }
        }

        [DefaultValue(false)]
        [FpDescription("PrintInfo.Preview")]
        public bool Preview
        {
            get
            {
                return this._preview;
            }
            set
            {
                this._preview = value;
            }
        }

        /// <summary>
        /// A negative value on an attached sheet reads as 1, so the -4105 from the parameterless
        /// constructor shows as 1 once attached; with no sheet the field is returned unchanged.
        /// </summary>
        [DefaultValue(1)]
        [FpDescription("PrintInfo.FirstPageNumber")]
        public int FirstPageNumber
        {
            get
            {
                if (sheetHost != null)
                {
                    int first = this.sheetHost.PageSetup.FirstPageNumber;
                    if (first >= 0)
                    {
                        return first;
                    }
                    else
                    {
                        return 1;
                    }
                }
                return this._firstPageNumber;
            }
            set
            {
                if (sheetHost != null)
                {
                    this.sheetHost.PageSetup.FirstPageNumber = value;
                }
                this._firstPageNumber = value;
            }
        }

        /// <summary>
        /// Unlike FirstPageNumber, returns the raw number, negative values included.
        /// </summary>
        internal int FirstPageNumberValue
        {
            get
            {
                if (sheetHost != null)
                {
                    return this.sheetHost.PageSetup.FirstPageNumber;
                }
                return this._firstPageNumber;
            }
        }

        /// <summary>
        /// Changing the printer resets the cached metrics so they are recomputed for the new name.
        /// </summary>
        [DefaultValue((String)null)]
        [FpDescription("PrintInfo.Printer")]
        public string Printer
        {
            get
            {
                return this._printer;
            }
            set
            {
                this._printer = value;
                this.printerWidth = this.printerHeight = -1;
            }
        }
        /// <summary>
        /// Computed on first read after construction or a printer change; -1 means not yet
        /// computed.
        /// </summary>
        internal float CachedPrinterWidth
        {
            get
            {
                if (printerWidth == -1)
                {
                    CalcPrinterWidthAndHeight();
                }
                return printerWidth;
            }
        }
        internal float CachedPrinterHeight
        {
            get
            {
                if (printerHeight == -1)
                {
                    CalcPrinterWidthAndHeight();
                }
                return printerHeight;
            }
        }
        /// <summary>
        /// With a printer name, selects that printer when it is installed, otherwise keeps the
        /// system default, and stores the X and Y of RalraNo.GetPrintableBounds for the document's
        /// default page settings. With no name, the static hard margins are used.
        /// </summary>
        private void CalcPrinterWidthAndHeight()
        {
            PrintDocument doc = new PrintDocument();
            String printerName = this.Printer;
            if (!String.IsNullOrEmpty(printerName))
            {
                PrinterSettings.StringCollection printersList = PrinterSettings.InstalledPrinters;
                // Names are compared exactly and case-sensitively against the installed printers.
                for (int j = 0; j < printersList.Count; j++)
                {
                    if (printersList[j] == printerName)
                    {
                        doc.PrinterSettings.PrinterName = this.Printer;
                        break;
                    }
                }
                RectangleF drawArea = RalraNo.GetPrintableBounds(doc.DefaultPageSettings);
                printerWidth = drawArea.X;
                printerHeight = drawArea.Y;
            }
            else
            {
                printerWidth = PrintInfo.HardMarginX;
                printerHeight = PrintInfo.HardMarginY;
            }
        }

        [DefaultValue(false)]
        [FpDescription("PrintInfo.ShowPrintDialog")]
        public bool ShowPrintDialog
        {
            get
            {
                return this._showPrintDialog;
            }
            set
            {
                this._showPrintDialog = value;
            }
        }

        [DefaultValue(false)]
        [FpDescription("PrintInfo.BestFitCols")]
        public bool BestFitCols
        {
            get
            {
                return this._bestFitCols;
            }
            set
            {
                this._bestFitCols = value;
            }
        }
        [DefaultValue(false)]
        [FpDescription("PrintInfo.BestFitRows")]
        public bool BestFitRows
        {
            get
            {
                return this._bestFitRows;
            }
            set
            {
                this._bestFitRows = value;
            }
        }

        [DefaultValue(false)]
        [FpDescription("PrintInfo.BestFitWithSpan")]
        public bool BestFitWithSpan
        {
            get
            {
                return this._bestFitWithSpan;
            }
            set
            {
                this._bestFitWithSpan = value;
            }
        }

        /// <summary>
        /// With a sheet attached, its integer percentage is divided by 100: 150 reads as 1.5.
        /// </summary>
        [DefaultValue(0f)]
        [FpDescription("PrintInfo.ZoomFactor")]
        public float ZoomFactor
        {
            get
            {
                if (sheetHost != null)
                {
                    return (float)this.sheetHost.PageSetup.Zoom / 100;
                }

                return this._zoomFactor;
            }
            set
            {
                // Values outside 0 to 4 are ignored without error, leaving both sheet and field
                // unchanged; 0.75 is stored on the sheet as 75.
                if (value >= 0f && value <= 4f)
                {
                    if (sheetHost != null)
                    {
                        this.sheetHost.PageSetup.Zoom = (int)Math.Round(value * 100);
                    }
                    this._zoomFactor = value;
                }
            }
        }
        /// <summary>
        /// Picks the zoom used for output: a nonzero user zoom first, then a nonzero _zoomFactor
        /// field, then the attached sheet's active view zoom. With none of these it returns 0.
        /// </summary>
        internal float EffectiveZoomFactor
        {
            get
            {
                if (this._userZoomFactor == 0f)
                {
                    if (this._zoomFactor != 0f)
                    {
                        return _zoomFactor;
                    }
                    else 
                    {
                        if (sheetHost != null)
                        {
                            return sheetHost.ActiveView.ZoomFactor;
                        }
                    }
                }
                return this._userZoomFactor;
            }
            set
            {
                this._userZoomFactor = value;
            }
        }

        /// <summary>
        /// Copies ZoomFactor, which reads the page setup when attached, into the user zoom so
        /// EffectiveZoomFactor returns it from then on; a captured 0 lets the fallbacks apply
        /// again.
        /// </summary>
        internal void CaptureZoomFactor()
        {
            _userZoomFactor = this.ZoomFactor;
        }

        /// <summary>
        /// Values outside 0 to 255 are ignored without error.
        /// </summary>
        [DefaultValue((int)byte.MaxValue)]
        [FpDescription("PrintInfo.Opacity")]
        public int Opacity
        {
            get
            {
                return this.opacity;
            }
            set
            {
                if (value >= 0 && value <= (int)byte.MaxValue)
                {
                    opacity = value;
                }
            }
        }

        /// <summary>
        /// Mirrors CellComments on an attached sheet through a direct enum cast.
        /// </summary>
        [DefaultValue(PrintNotes.None)]
        [FpDescription("PrintInfo.PrintNotes")]
        public PrintNotes PrintNotes
        {
            get
            {
                if (sheetHost != null)
                {
                    return (PrintNotes)sheetHost.PageSetup.CellComments;
                }
                return this.printNotes;
            }
            set
            {
                if (sheetHost != null)
                {
                    sheetHost.PageSetup.CellComments = (GrapeCity.Spreadsheet.Printing.CellComments)value;
                }
                this.printNotes = value;
            }
        }

        [DefaultValue(true)]
        [FpDescription("PrintInfo.PrintShapes")]
        public bool PrintShapes
        {
            get
            {
                return printShapes;
            }
            set
            {
                printShapes = value;
            }
        }

        /// <summary>
        /// When an attached sheet holds a named paper kind, the System.Drawing size is rebuilt from
        /// the default printer's list and cached in paperSizeValue, which becomes null if that
        /// printer lacks the size. A Custom or -1 sheet size, or no sheet, returns the cached
        /// object.
        /// </summary>
        [DefaultValue((string)null)]
        [FpDescription("PrintInfo.PaperSize")]
        public System.Drawing.Printing.PaperSize PaperSize
        {
            get
            {
                if (sheetHost != null && sheetHost.PageSetup.PaperSize != GrapeCity.Spreadsheet.Printing.PaperSize.Custom)
                {
                    GrapeCity.Spreadsheet.Printing.PaperSize size = sheetHost.PageSetup.PaperSize;
                    if (size != (GrapeCity.Spreadsheet.Printing.PaperSize)(-1) && size != GrapeCity.Spreadsheet.Printing.PaperSize.Custom)
                    {
                        return this.paperSizeValue = GetSystemPaperSize(sheetHost.PageSetup.PaperSize);
                    }

                }

                return this.paperSizeValue;
            }
            set
            {
                if (sheetHost != null)
                {
                    // Null is stored on the sheet as the -1 no-size value; other sizes map through
                    // their kind, with unmapped kinds becoming Custom.
                    sheetHost.PageSetup.PaperSize = value == null ? (GrapeCity.Spreadsheet.Printing.PaperSize)(-1) : ConvertPaperSize(value);
                }
                this.paperSizeValue = value;
            }
        }

        /// <summary>
        /// Returns null when the kind has no System.Drawing mapping or when the default printer
        /// does not list that kind.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static System.Drawing.Printing.PaperSize GetSystemPaperSize(GrapeCity.Spreadsheet.Printing.PaperSize paperSize)
        {
            System.Drawing.Printing.PaperSize size = null;
            ConvertPaperSize(ref paperSize, ref size, true);
            return size;
        }

        /// <summary>
        /// Starts from Custom, which is also the result when the System.Drawing kind is not in the
        /// mapping.
        /// </summary>
        private GrapeCity.Spreadsheet.Printing.PaperSize ConvertPaperSize(System.Drawing.Printing.PaperSize value)
        {
            GrapeCity.Spreadsheet.Printing.PaperSize size = GrapeCity.Spreadsheet.Printing.PaperSize.Custom;
            ConvertPaperSize(ref size, ref value);
            return size;
        }

        /// <summary>
        /// Maps between the two enums by member name, not by numeric value. Unknown members,
        /// including -1, return false with kind set to -1.
        /// </summary>
        static bool TryGetPaperKind(GrapeCity.Spreadsheet.Printing.PaperSize paperSize, out System.Drawing.Printing.PaperKind kind)
        {
            switch (paperSize)
            {
                case GrapeCity.Spreadsheet.Printing.PaperSize.Tabloid:
                    kind = System.Drawing.Printing.PaperKind.Tabloid;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Ledger:
                    kind = System.Drawing.Printing.PaperKind.Ledger;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Legal:
                    kind = System.Drawing.Printing.PaperKind.Legal;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Statement:
                    kind = System.Drawing.Printing.PaperKind.Statement;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Executive:
                    kind = System.Drawing.Printing.PaperKind.Executive;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.A3:
                    kind = System.Drawing.Printing.PaperKind.A3;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.A4:
                    kind = System.Drawing.Printing.PaperKind.A4;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.A4Small:
                    kind = System.Drawing.Printing.PaperKind.A4Small;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.A5:
                    kind = System.Drawing.Printing.PaperKind.A5;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.B4:
                    kind = System.Drawing.Printing.PaperKind.B4;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.B5:
                    kind = System.Drawing.Printing.PaperKind.B5;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.B4Envelope:
                    kind = System.Drawing.Printing.PaperKind.B4Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.B5Envelope:
                    kind = System.Drawing.Printing.PaperKind.B5Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.B6Envelope:
                    kind = System.Drawing.Printing.PaperKind.B6Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.C3Envelope:
                    kind = System.Drawing.Printing.PaperKind.C3Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.C4Envelope:
                    kind = System.Drawing.Printing.PaperKind.C4Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.C5Envelope:
                    kind = System.Drawing.Printing.PaperKind.C5Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.C6Envelope:
                    kind = System.Drawing.Printing.PaperKind.C6Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.C65Envelope:
                    kind = System.Drawing.Printing.PaperKind.C65Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.DLEnvelope:
                    kind = System.Drawing.Printing.PaperKind.DLEnvelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.ItalyEnvelope:
                    kind = System.Drawing.Printing.PaperKind.ItalyEnvelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.MonarchEnvelope:
                    kind = System.Drawing.Printing.PaperKind.MonarchEnvelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Number9Envelope:
                    kind = System.Drawing.Printing.PaperKind.Number9Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Number10Envelope:
                    kind = System.Drawing.Printing.PaperKind.Number10Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Number11Envelope:
                    kind = System.Drawing.Printing.PaperKind.Number11Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Number12Envelope:
                    kind = System.Drawing.Printing.PaperKind.Number12Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Number14Envelope:
                    kind = System.Drawing.Printing.PaperKind.Number14Envelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.PersonalEnvelope:
                    kind = System.Drawing.Printing.PaperKind.PersonalEnvelope;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.CSheet:
                    kind = System.Drawing.Printing.PaperKind.CSheet;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.DSheet:
                    kind = System.Drawing.Printing.PaperKind.DSheet;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.ESheet:
                    kind = System.Drawing.Printing.PaperKind.ESheet;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Folio:
                    kind = System.Drawing.Printing.PaperKind.Folio;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.GermanLegalFanfold:
                    kind = System.Drawing.Printing.PaperKind.GermanLegalFanfold;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.GermanStandardFanfold:
                    kind = System.Drawing.Printing.PaperKind.GermanStandardFanfold;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Letter:
                    kind = System.Drawing.Printing.PaperKind.Letter;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.LetterSmall:
                    kind = System.Drawing.Printing.PaperKind.LetterSmall;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Note:
                    kind = System.Drawing.Printing.PaperKind.Note;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Quarto:
                    kind = System.Drawing.Printing.PaperKind.Quarto;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Standard10x14:
                    kind = System.Drawing.Printing.PaperKind.Standard10x14;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Standard11x17:
                    kind = System.Drawing.Printing.PaperKind.Standard11x17;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.USStandardFanfold:
                    kind = System.Drawing.Printing.PaperKind.USStandardFanfold;
                    break;
                case GrapeCity.Spreadsheet.Printing.PaperSize.Custom:
                    kind = System.Drawing.Printing.PaperKind.Custom;
                    break;
                default:
                    kind = (System.Drawing.Printing.PaperKind)(-1);
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Searches the default printer's paper list for the first entry of that kind and returns a
        /// new PaperSize with its name, dimensions and raw kind, or null when none matches. The
        /// result depends on which printer is the default at the time of the call.
        /// </summary>
        private static System.Drawing.Printing.PaperSize ConvertPaperSize(System.Drawing.Printing.PaperKind paperKind)
        {
            System.Drawing.Printing.PrinterSettings settings = new System.Drawing.Printing.PrinterSettings();
            var paperSizes = settings.PaperSizes;
            System.Drawing.Printing.PaperSize ret = null;
            foreach (System.Drawing.Printing.PaperSize ps in paperSizes)
            {
                if (ps.Kind == paperKind)
                {
                    // A new object is built from the entry; the printer's own list entry is not
                    // returned.
                    ret = new System.Drawing.Printing.PaperSize(ps.PaperName, ps.Width, ps.Height);
                    ret.RawKind = ps.RawKind;
                    return ret;
                }
            }
            return ret;
        }

        /// <summary>
        /// isFromGC picks the direction: true fills systemSize from paperSize, false sets paperSize
        /// from systemSize.Kind. Unmapped input leaves the target as it was passed in.
        /// </summary>
        private static void ConvertPaperSize(ref GrapeCity.Spreadsheet.Printing.PaperSize paperSize, ref System.Drawing.Printing.PaperSize systemSize, Boolean isFromGC = false)
        {
            if (isFromGC)
            {
                System.Drawing.Printing.PaperKind kind;
                if (!TryGetPaperKind(paperSize, out kind))
                {
                    return;
                }
                systemSize = ConvertPaperSize(kind);
            }
            else
            {
                // Reverse of TryGetPaperKind. systemSize must be non-null here; both callers check
                // for null before calling.
                System.Drawing.Printing.PaperKind kind = systemSize.Kind;
                switch (kind)
                {
                    case System.Drawing.Printing.PaperKind.Standard10x14:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Standard10x14;
                        break;
                    case System.Drawing.Printing.PaperKind.Standard11x17:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Standard11x17;
                        break;
                    case System.Drawing.Printing.PaperKind.A3:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.A3;
                        break;
                    case System.Drawing.Printing.PaperKind.A4:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.A4;
                        break;
                    case System.Drawing.Printing.PaperKind.A4Small:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.A4Small;
                        break;
                    case System.Drawing.Printing.PaperKind.A5:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.A5;
                        break;
                    case System.Drawing.Printing.PaperKind.B4:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.B4;
                        break;
                    case System.Drawing.Printing.PaperKind.B5:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.B5;
                        break;
                    case System.Drawing.Printing.PaperKind.CSheet:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.CSheet;
                        break;
                    case System.Drawing.Printing.PaperKind.DSheet:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.DSheet;
                        break;
                    case System.Drawing.Printing.PaperKind.Number10Envelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Number10Envelope;
                        break;
                    case System.Drawing.Printing.PaperKind.Number11Envelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Number11Envelope;
                        break;
                    case System.Drawing.Printing.PaperKind.Number12Envelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Number12Envelope;
                        break;
                    case System.Drawing.Printing.PaperKind.Number14Envelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Number14Envelope;
                        break;
                    case System.Drawing.Printing.PaperKind.Number9Envelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Number9Envelope;
                        break;
                    case System.Drawing.Printing.PaperKind.B4Envelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.B4Envelope;
                        break;
                    case System.Drawing.Printing.PaperKind.B5Envelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.B5Envelope;
                        break;
                    case System.Drawing.Printing.PaperKind.B6Envelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.B6Envelope;
                        break;
                    case System.Drawing.Printing.PaperKind.C3Envelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.C3Envelope;
                        break;
                    case System.Drawing.Printing.PaperKind.C4Envelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.C4Envelope;
                        break;
                    case System.Drawing.Printing.PaperKind.C5Envelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.C5Envelope;
                        break;
                    case System.Drawing.Printing.PaperKind.C6Envelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.C6Envelope;
                        break;
                    case System.Drawing.Printing.PaperKind.C65Envelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.C65Envelope;
                        break;
                    case System.Drawing.Printing.PaperKind.DLEnvelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.DLEnvelope;
                        break;
                    case System.Drawing.Printing.PaperKind.ItalyEnvelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.ItalyEnvelope;
                        break;
                    case System.Drawing.Printing.PaperKind.MonarchEnvelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.MonarchEnvelope;
                        break;
                    case System.Drawing.Printing.PaperKind.PersonalEnvelope:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.PersonalEnvelope;
                        break;
                    case System.Drawing.Printing.PaperKind.ESheet:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.ESheet;
                        break;
                    case System.Drawing.Printing.PaperKind.Executive:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Executive;
                        break;
                    case System.Drawing.Printing.PaperKind.GermanLegalFanfold:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.GermanLegalFanfold;
                        break;
                    case System.Drawing.Printing.PaperKind.GermanStandardFanfold:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.GermanStandardFanfold;
                        break;
                    case System.Drawing.Printing.PaperKind.USStandardFanfold:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.USStandardFanfold;
                        break;
                    case System.Drawing.Printing.PaperKind.Folio:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Folio;
                        break;
                    case System.Drawing.Printing.PaperKind.Ledger:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Ledger;
                        break;
                    case System.Drawing.Printing.PaperKind.Legal:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Legal;
                        break;
                    case System.Drawing.Printing.PaperKind.Letter:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Letter;
                        break;
                    case System.Drawing.Printing.PaperKind.LetterSmall:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.LetterSmall;
                        break;
                    case System.Drawing.Printing.PaperKind.Note:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Note;
                        break;
                    case System.Drawing.Printing.PaperKind.Quarto:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Quarto;
                        break;
                    case System.Drawing.Printing.PaperKind.Statement:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Statement;
                        break;
                    case System.Drawing.Printing.PaperKind.Tabloid:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Tabloid;
                        break;
                    case  System.Drawing.Printing.PaperKind.Custom:
                        paperSize = GrapeCity.Spreadsheet.Printing.PaperSize.Custom;
                        break;
                    default:
                         return;
                }
            }
        }

        /// <summary>
        /// Local only; not mirrored to the sheet and absent from the XML form.
        /// </summary>
        [DefaultValue((string)null)]
        [FpDescription("PrintInfo.PaperSource")]
        public System.Drawing.Printing.PaperSource PaperSource
        {
            get
            {
                return this.paperSourceValue;
            }
            set
            {
                this.paperSourceValue = value;
            }
        }

        [DefaultValue(false)]
        [FpDescription("PrintInfo.PrintToPdf")]
        public bool PrintToPdf
        {
            get
            {
                return this._printToPdf;
            }
            set
            {
                this._printToPdf = value;
            }
        }

        /// <summary>
        /// The empty-string default matches the file name the parameterless constructor passes.
        /// </summary>
        [DefaultValue("")]
        [FpDescription("PrintInfo.PdfFileName")]
        public string PdfFileName
        {
            get
            {
                return _pdfFileName;
            }
            set
            {
                _pdfFileName = value;
            }
        }

        /// <summary>
        /// Never serialized; copies share the same stream object.
        /// </summary>
        [DefaultValue((string)null)]
        [FpDescription("PrintInfo.PdfStream")]
        public System.IO.Stream PdfStream
        {
            get
            {
                return _pdfStream;
            }
            set
            {
                _pdfStream = value;
            }
        }

        [DefaultValue(PdfWriteTo.File)]
        [FpDescription("PrintInfo.PdfWriteTo")]
        public PdfWriteTo PdfWriteTo
        {
            get
            {
                return this._pdfWriteTo;
            }
            set
            {
                this._pdfWriteTo = value;
            }
        }

        [DefaultValue(PdfWriteMode.New)]
        [FpDescription("PrintInfo.PdfWriteMode")]
        public PdfWriteMode PdfWriteMode
        {
            get
            {
                return this._pdfWriteMode;
            }
            set
            {
                this._pdfWriteMode = value;
            }
        }
        #endregion

        /// <summary>
        /// Returns null instead of the type name that object's ToString would give.
        /// </summary>
        public override string ToString()
        {
            return null;
        }
        #region ISerializeSupportMembers
        /// <summary>
        /// Writes the settings as a flat run of child elements in the writer's current element.
        /// Values come through the public properties, so an attached sheet's page setup is what
        /// gets saved; numbers and booleans use the invariant culture and enums go through
        /// Serializer.SerializeEnum. Smart print rules, margin, paper size and the color and image
        /// lists are written only when set or customized. Returns true.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter xmlTextWriter)
        {
            Serializer.SerializeString(this.AbortMessage, "AbortMessage", xmlTextWriter);
            Serializer.SerializeString(this.Printer, "Printer", xmlTextWriter);
            Serializer.SerializeString(this.JobName, "JobName", xmlTextWriter);
            Serializer.SerializeString(this.FirstHeader, "FirstHeader", xmlTextWriter);
            Serializer.SerializeString(this.EvenHeader, "EvenHeader", xmlTextWriter);
            Serializer.SerializeString(this.Header, "Header", xmlTextWriter);
            Serializer.SerializeString(this.FirstFooter, "FirstFooter", xmlTextWriter);
            Serializer.SerializeString(this.EvenFooter, "EvenFooter", xmlTextWriter);
            Serializer.SerializeString(this.Footer, "Footer", xmlTextWriter);
            xmlTextWriter.WriteElementString("ZoomFactor", this.ZoomFactor.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("FirstPageNumber", this.FirstPageNumber.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.Orientation, "Orientation", xmlTextWriter);
            Serializer.SerializeEnum(this.PrintType, "PrintType", xmlTextWriter);
            Serializer.SerializeEnum(this.PageOrder, "PageOrder", xmlTextWriter);
            // bool.ToString writes True or False; Deserialize lowercases the text before
            // XmlConvert.ToBoolean, which accepts only lowercase forms.
            xmlTextWriter.WriteElementString("BestFitCols", this.BestFitCols.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("BestFitRows", this.BestFitRows.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("BestFitWithSpan", this.BestFitWithSpan.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("PageStart", this.PageStart.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("PageEnd", this.PageEnd.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("ColStart", this.ColStart.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("ColEnd", this.ColEnd.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("RowStart", this.RowStart.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("RowEnd", this.RowEnd.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("Preview", this.Preview.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("ShowBorder", this.ShowBorder.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("ShowGrid", this.ShowGrid.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("ShowColor", this.ShowColor.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("ShowShadows", this.ShowShadows.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.ShowColumnHeader, "ShowColumnHeader", xmlTextWriter);
            Serializer.SerializeEnum(this.ShowRowHeader, "ShowRowHeader", xmlTextWriter);
            Serializer.SerializeEnum(this.ShowColumnFooter, "ShowColumnFooter", xmlTextWriter);
            xmlTextWriter.WriteElementString("ShowColumnFooterEachPage", this.ShowColumnFooterEachPage.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("ShowTitle", this.ShowTitle.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("ShowSubtitle", this.ShowSubtitle.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("Duplex", this.Duplex.ToString(CultureInfo.InvariantCulture));
            // Copies is read through the internal property, so an attached sheet's count is
            // written.
            xmlTextWriter.WriteElementString("Copies", this.Copies.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("EnhancePreview", this.EnhancePreview.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("ShowPageSetupButton", this.ShowPageSetupButton.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("ShowPrintDialog", this.ShowPrintDialog.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("UseMax", this.UseMax.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("UseSmartPrint", this.UseSmartPrint.ToString(CultureInfo.InvariantCulture));
            // Rules are written only when they differ from the default set. An empty collection is
            // written as one SmartPrintRules object; otherwise each rule becomes its own
            // SmartPrintRule element, and Deserialize appends them one by one.
            if (ShouldSerializeSmartPrintRules())
            {
                if (this._smartPrintRulesCollection == null || this._smartPrintRulesCollection.Count <= 0)
                {
                    Serializer.SerializeObject(this._smartPrintRulesCollection, "SmartPrintRules", xmlTextWriter, Assembly.GetExecutingAssembly());
                }
                else
                {
                    foreach (SmartPrintRule spr in this._smartPrintRulesCollection)
                    {
                        Serializer.SerializeObject(spr, "SmartPrintRule", xmlTextWriter, Assembly.GetExecutingAssembly());
                    }
                }
            }
            // The margin is nested in its own element and written only when HasCustomMargin finds
            // a non-default value.
            if (ShouldSerializeMargin())
            {
                xmlTextWriter.WriteStartElement("Margin");
                ((ISerializeSupport)this.Margin).Serialize(xmlTextWriter);
                xmlTextWriter.WriteEndElement();
            }
            xmlTextWriter.WriteElementString("Opacity", this.Opacity.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.PrintNotes, "PrintNotes", xmlTextWriter);
            // Paper size is written in one of two forms: a KindGc enum name when an attached sheet
            // holds a named kind, otherwise the held size's height, raw kind, name and width. If
            // neither applies, the element is written with no children.
            if (ShouldSerializePaperSize())
            {
                System.Drawing.Printing.PaperSize ps = this.paperSizeValue;
                xmlTextWriter.WriteStartElement("PaperSize");
                if (sheetHost != null && sheetHost.PageSetup.PaperSize != (GrapeCity.Spreadsheet.Printing.PaperSize)(-1) && sheetHost.PageSetup.PaperSize != GrapeCity.Spreadsheet.Printing.PaperSize.Custom)
                {
                    // Deserialize turns KindGc into a name-only PaperSize with zero width and
                    // height, which ApplyToSheetPageSetup recognizes.
                    Serializer.SerializeEnum(sheetHost.PageSetup.PaperSize, "KindGc", xmlTextWriter);
                }
                else if (ps != null)
                {
                    xmlTextWriter.WriteElementString("Height", ps.Height.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteElementString("RawKind", ps.RawKind.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteElementString("PaperName", ps.PaperName);
                    xmlTextWriter.WriteElementString("Width", ps.Width.ToString(CultureInfo.InvariantCulture));
                }
                xmlTextWriter.WriteEndElement();
            }
            xmlTextWriter.WriteElementString("PrintShapes", this.PrintShapes.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.Centering, "Centering", xmlTextWriter);
            // Each non-empty color array becomes a container of ColorItem children in array order;
            // null or empty arrays are left out, and Deserialize then keeps the existing array.
            if (this.firstColors != null && this.firstColors.Length != 0)
            {
                xmlTextWriter.WriteStartElement("FirstColors");

                for (int i = 0; i < this.firstColors.Length; i++)
                {
                    Serializer.SerializeColor(this.firstColors[i], "ColorItem", xmlTextWriter);
                }
                xmlTextWriter.WriteEndElement();
            }
            if (this.evenColors != null && this.evenColors.Length != 0)
            {
                xmlTextWriter.WriteStartElement("EvenColors");

                for (int i = 0; i < this.evenColors.Length; i++)
                {
                    Serializer.SerializeColor(this.evenColors[i], "ColorItem", xmlTextWriter);
                }
                xmlTextWriter.WriteEndElement();
            }
            
            if (this.colors != null && this.colors.Length != 0)
            {
                xmlTextWriter.WriteStartElement("Colors");

                for (int i = 0; i < this.colors.Length; i++)
                {
                    Serializer.SerializeColor(this.colors[i], "ColorItem", xmlTextWriter);
                }
                xmlTextWriter.WriteEndElement();
            }
            // Image arrays follow the same rule, with ImagesItem children written by
            // Serializer.SerializeImage.
            if (this.firstImages != null && this.firstImages.Length != 0)
            {
                xmlTextWriter.WriteStartElement("FirstImages");

                for (int i = 0; i < this.firstImages.Length; i++)
                {
                    Serializer.SerializeImage(this.firstImages[i], "ImagesItem", xmlTextWriter);
                }
                xmlTextWriter.WriteEndElement();
            }
            if (this.evenImages != null && this.evenImages.Length != 0)
            {
                xmlTextWriter.WriteStartElement("EvenImages");

                for (int i = 0; i < this.evenImages.Length; i++)
                {
                    Serializer.SerializeImage(this.evenImages[i], "ImagesItem", xmlTextWriter);
                }
                xmlTextWriter.WriteEndElement();
            }
            if (this.images != null && this.images.Length != 0)
            {
                xmlTextWriter.WriteStartElement("Images");

                for (int i = 0; i < this.images.Length; i++)
                {
                    Serializer.SerializeImage(this.images[i], "ImagesItem", xmlTextWriter);
                }
                xmlTextWriter.WriteEndElement();
            }
            // Repeat bounds, fit counts and heights are written through their properties, so an
            // attached sheet's values are saved.
            xmlTextWriter.WriteElementString("RepeatColStart", this.RepeatColStart.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("RepeatColEnd", this.RepeatColEnd.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("RepeatRowStart", this.RepeatRowStart.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("RepeatRowEnd", this.RepeatRowEnd.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("SmartPrintPagesTall", this.SmartPrintPagesTall.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("SmartPrintPagesWide", this.SmartPrintPagesWide.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("HeaderHeight", this.HeaderHeight.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("FooterHeight", this.FooterHeight.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("PdfFileName", this.PdfFileName);
            xmlTextWriter.WriteElementString("PrintToPdf", this.PrintToPdf.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("PdfWriteMode", ((int)this.PdfWriteMode).ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("PdfWriteTo", ((int)this.PdfWriteTo).ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("OutlineBorderClipped ", this._outlineBorderClipped.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("Collated ", this._collated.ToString(CultureInfo.InvariantCulture));
            // The three header/footer option flags are written last; Deserialize handles them in
            // any position.
            xmlTextWriter.WriteElementString("OddAndEvenPagesHeaderFooter", this.OddAndEvenPagesHeaderFooter.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("DifferentFirstPageHeaderFooter", this.DifferentFirstPageHeaderFooter.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("ScaleWithDocHeaderFooter", this.ScaleWithDocHeaderFooter.ToString(CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>
        /// Reads the form written by Serialize in one pass over the reader. A start element only
        /// raises a flag naming the setting; the next text node is applied to the first raised flag
        /// in a fixed order; the matching end element lowers it. Strings, the smart print rules and
        /// the margin are read on the spot instead. Color and image texts are buffered in lists and
        /// converted after the loop, and the paper size is assembled when its PaperSize end element
        /// arrives.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader xmlNodeReader)
        {
            // read set to false tells the loop to handle the current node again without advancing,
            // after a helper has already moved the reader on.
            bool read = true;
            bool found_ZoomFactor = false;
            bool found_FirstPageNumber = false;
            bool found_Orientation = false;
            bool found_PrintType = false;
            bool found_PageOrder = false;
            bool found_BestFitCols = false;
            bool found_BestFitRows = false;
            bool found_BestFitWithSpan = false;
            bool found_PageStart = false;
            bool found_PageEnd = false;
            bool found_ColStart = false;
            bool found_ColEnd = false;
            bool found_RowStart = false;
            bool found_RowEnd = false;
            bool found_scaleWithDocHeaderFooter = false;
            bool found_oddAndEvenPagesHeaderFooter = false;
            bool found_differentFirstPageHeaderFooter = false;
            bool found_Preview = false;
            bool found_ShowBorder = false;
            bool found_ShowGrid = false;
            bool found_ShowColor = false;
            bool found_ShowShadows = false;
            bool found_ShowColumnHeaders = false;
            bool found_ShowRowHeaders = false;
            bool found_ShowPrintDialog = false;
            bool found_UseMax = false;
            bool found_UseSmartPrint = false;
            bool first_SmartPrintRule = true;
            bool found_Opacity = false;
            bool found_PrintNotes = false;
            bool found_PaperSize = false;
            bool found_PaperSize_Height = false;
            bool found_PaperSize_PaperName = false;
            bool found_PaperSize_Width = false;
            // Paper size parts collected until the PaperSize end element; -1 in paperSize_rawKind
            // or paperKind means that part was not found.
            int paperSize_height = 0;
            int paperSize_width = 0;
            bool found_PaperSize_RawKind = false;
            int paperSize_rawKind = -1;
            string paperSize_name = null;
            bool found_PrintShapes = false;
            bool found_FirstColors = false;
            bool found_EvenColors = false;
            bool found_Colors = false;
            bool found_FirstColorsItem = false;
            bool found_EvenColorsItem = false;
            bool found_ColorsItem = false;
            bool found_FirstImages = false;
            bool found_EvenImages = false;
            bool found_Images = false;
            bool found_FirstImagesItem = false;
            bool found_EvenImagesItem = false;
            bool found_ImagesItem = false;
            bool found_RepeatColStart = false;
            bool found_RepeatColEnd = false;
            bool found_RepeatRowStart = false;
            bool found_RepeatRowEnd = false;
            bool found_Centering = false;
            bool found_SmartPrintPagesTall = false;
            bool found_SmartPrintPagesWide = false;
            // Buffers for item texts; each is cleared when its container element starts, so a
            // repeated container replaces earlier items.
            System.Collections.ArrayList al_FirstColors = new System.Collections.ArrayList();
            System.Collections.ArrayList al_FirstImages = new System.Collections.ArrayList();
            System.Collections.ArrayList al_EvenColors = new System.Collections.ArrayList();
            System.Collections.ArrayList al_EvenImages = new System.Collections.ArrayList();
            System.Collections.ArrayList al_Colors = new System.Collections.ArrayList();
            System.Collections.ArrayList al_Images = new System.Collections.ArrayList();
            bool found_HeaderHeight = false;
            bool found_FooterHeight = false;
            bool found_PdfFileName = false;
            bool found_PrintToPdf = false;
            bool found_PdfWriteMode = false;
            bool found_PdfWriteTo = false;
            bool found_ShowColumnHeader = false;
            bool found_ShowRowHeader = false;
            bool found_ShowColumnFooter = false;
            bool found_ShowColumnFooterEachPage = false;
            bool found_ShowTitle = false;
            bool found_ShowSubtitle = false;
            bool found_Duplex = false;
            bool found_Copies = false;
            bool found_EnhancePreview = false;
            bool found_ShowPageSetupButton = false;
            bool found_OutlineBorderClipped = false;
            bool found_Collated = false;
            bool found_PaperSize_KindGc = false;
            GrapeCity.Spreadsheet.Printing.PaperSize paperKind = (GrapeCity.Spreadsheet.Printing.PaperSize)(-1);

            while (!read || xmlNodeReader.Read())
            {
                // Reset so the following iteration advances unless a branch below clears it again.
                read = true;
                switch (xmlNodeReader.NodeType)
                {
                    case XmlNodeType.Element:
                        // String settings are read at once by Serializer.DeserializeString and go
                        // through the setters, so header and footer codes are converted with
                        // whatever image and color arrays are held at this point.
                        if (xmlNodeReader.Name.Equals("AbortMessage"))
                        {
                            this.AbortMessage = Serializer.DeserializeString(xmlNodeReader);
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("Printer"))
                        {
                            this.Printer = Serializer.DeserializeString(xmlNodeReader);
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("JobName"))
                        {
                            this.JobName = Serializer.DeserializeString(xmlNodeReader);
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("FirstHeader"))
                        {
                            this.FirstHeader = Serializer.DeserializeString(xmlNodeReader);
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("EvenHeader"))
                        {
                            this.EvenHeader = Serializer.DeserializeString(xmlNodeReader);
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("Header"))
                        {
                            this.Header = Serializer.DeserializeString(xmlNodeReader);
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("FirstFooter"))
                        {
                            this.FirstFooter = Serializer.DeserializeString(xmlNodeReader);
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("EvenFooter"))
                        {
                            this.EvenFooter = Serializer.DeserializeString(xmlNodeReader);
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("Footer"))
                        {
                            this.Footer = Serializer.DeserializeString(xmlNodeReader);
                            continue;
                        }
                        // Value elements only raise a flag here; the text node that follows
                        // carries the value.
                        if (xmlNodeReader.Name.Equals("ZoomFactor"))
                        {
                            found_ZoomFactor = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("FirstPageNumber"))
                        {
                            found_FirstPageNumber = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("Orientation"))
                        {
                            found_Orientation = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("PrintType"))
                        {
                            found_PrintType = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("PageOrder"))
                        {
                            found_PageOrder = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("BestFitCols"))
                        {
                            found_BestFitCols = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("BestFitRows"))
                        {
                            found_BestFitRows = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("BestFitWithSpan"))
                        {
                            found_BestFitWithSpan = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("PageStart"))
                        {
                            found_PageStart = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("PageEnd"))
                        {
                            found_PageEnd = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("ColStart"))
                        {
                            found_ColStart = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("ColEnd"))
                        {
                            found_ColEnd = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("RowStart"))
                        {
                            found_RowStart = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("RowEnd"))
                        {
                            found_RowEnd = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("Preview"))
                        {
                            found_Preview = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("ShowBorder"))
                        {
                            found_ShowBorder = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("ShowGrid"))
                        {
                            found_ShowGrid = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("ShowColor"))
                        {
                            found_ShowColor = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("ShowShadows"))
                        {
                            found_ShowShadows = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("DifferentFirstPageHeaderFooter"))
                        {
                            found_differentFirstPageHeaderFooter = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("OddAndEvenPagesHeaderFooter"))
                        {
                            found_oddAndEvenPagesHeaderFooter = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("ScaleWithDocHeaderFooter"))
                        {
                            found_scaleWithDocHeaderFooter = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("ShowColumnHeader"))
                        {
                            found_ShowColumnHeader = true;
                            continue;
                        }
                        // ShowColumnHeaders is the older bool element, kept apart from the
                        // ShowColumnHeader enum element.
                        if (xmlNodeReader.Name.Equals("ShowColumnHeaders"))
                        {
                            found_ShowColumnHeaders = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("ShowRowHeader"))
                        {
                            found_ShowRowHeader = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("ShowColumnFooter"))
                        {
                            found_ShowColumnFooter = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("ShowColumnFooterEachPage"))
                        {
                            found_ShowColumnFooterEachPage = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("ShowTitle"))
                        {
                            found_ShowTitle = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("Duplex"))
                        {
                            found_Duplex = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("Copies"))
                        {
                            found_Copies = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("EnhancePreview"))
                        {
                            found_EnhancePreview = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("ShowPageSetupButton"))
                        {
                            found_ShowPageSetupButton = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("ShowSubtitle"))
                        {
                            found_ShowSubtitle = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("ShowRowHeaders"))
                        {
                            found_ShowRowHeaders = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("ShowPrintDialog"))
                        {
                            found_ShowPrintDialog = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("UseMax"))
                        {
                            found_UseMax = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("UseSmartPrint"))
                        {
                            found_UseSmartPrint = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("Opacity"))
                        {
                            found_Opacity = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("PrintNotes"))
                        {
                            found_PrintNotes = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("PaperSize"))
                        {
                            found_PaperSize = true;
                            continue;
                        }
                        // Height, PaperName, Width, RawKind and KindGc count as paper parts only
                        // inside a PaperSize element, while found_PaperSize is raised.
                        if (found_PaperSize && xmlNodeReader.Name.Equals("Height"))
                        {
                            found_PaperSize_Height = true;
                            continue;
                        }
                        if (found_PaperSize && xmlNodeReader.Name.Equals("PaperName"))
                        {
                            found_PaperSize_PaperName = true;
                            continue;
                        }
                        if (found_PaperSize && xmlNodeReader.Name.Equals("Width"))
                        {
                            found_PaperSize_Width = true;
                            continue;
                        }
                        if (found_PaperSize && xmlNodeReader.Name.Equals("RawKind"))
                        {
                            found_PaperSize_RawKind = true;
                            continue;
                        }
                        if (found_PaperSize && xmlNodeReader.Name.Equals("KindGc"))
                        {
                            found_PaperSize_KindGc = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("PrintShapes"))
                        {
                            found_PrintShapes = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("SmartPrintPagesTall"))
                        {
                            found_SmartPrintPagesTall = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("SmartPrintPagesWide"))
                        {
                            found_SmartPrintPagesWide = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("Centering"))
                        {
                            found_Centering = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("RepeatColStart"))
                        {
                            found_RepeatColStart = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("RepeatColEnd"))
                        {
                            found_RepeatColEnd = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("RepeatRowStart"))
                        {
                            found_RepeatRowStart = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("RepeatRowEnd"))
                        {
                            found_RepeatRowEnd = true;
                            continue;
                        }
                        // A container start clears its buffer and raises the flag that tells the
                        // shared ImagesItem name which list to fill; first, even and plain
                        // containers are tested in that order.
                        if (xmlNodeReader.Name.Equals("FirstImages"))
                        {
                            found_FirstImages = true;
                            al_FirstImages.Clear();
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("EvenImages"))
                        {
                            found_EvenImages = true;
                            al_EvenImages.Clear();
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("Images"))
                        {
                            found_Images = true;
                            al_Images.Clear();
                            continue;
                        }
                        if (found_FirstImages && xmlNodeReader.Name.Equals("ImagesItem"))
                        {
                            // An item flag still raised here means the preceding item was an empty
                            // element, which has no end node. An empty placeholder is added for
                            // it, and the flag stays up for the current item.
                            if (found_FirstImagesItem && !xmlNodeReader.IsEmptyElement)
                            {
                                al_FirstImages.Add("");
                            }
                            else
                            {
                                found_FirstImagesItem = true;
                            }
                            continue;
                        }
                        if (found_EvenImages && xmlNodeReader.Name.Equals("ImagesItem"))
                        {
                            if (found_EvenImagesItem && !xmlNodeReader.IsEmptyElement)
                            {
                                al_EvenImages.Add("");
                            }
                            else
                            {
                                found_EvenImagesItem = true;
                            }
                            continue;
                        }
                        if (found_Images && xmlNodeReader.Name.Equals("ImagesItem"))
                        {
                            if (found_ImagesItem && !xmlNodeReader.IsEmptyElement)
                            {
                                al_Images.Add("");
                            }
                            else
                            {
                                found_ImagesItem = true;
                            }
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("FirstColors"))
                        {
                            found_FirstColors = true;
                            al_FirstColors.Clear();
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("EvenColors"))
                        {
                            found_EvenColors = true;
                            al_EvenColors.Clear();
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("Colors"))
                        {
                            found_Colors = true;
                            al_Colors.Clear();
                            continue;
                        }
                        // Color items follow the same pattern, with Color.Empty as the
                        // placeholder.
                        if (found_FirstColors && xmlNodeReader.Name.Equals("ColorItem"))
                        {
                            if (found_FirstColorsItem && !xmlNodeReader.IsEmptyElement)
                            {
                                al_FirstColors.Add(Color.Empty);
                            }
                            else
                            {
                                found_FirstColorsItem = true;
                            }
                            continue;
                        }
                        if (found_EvenColors && xmlNodeReader.Name.Equals("ColorItem"))
                        {
                            if (found_EvenColorsItem && !xmlNodeReader.IsEmptyElement)
                            {
                                al_EvenColors.Add(Color.Empty);
                            }
                            else
                            {
                                found_EvenColorsItem = true;
                            }
                            continue;
                        }
                        if (found_Colors && xmlNodeReader.Name.Equals("ColorItem"))
                        {
                            if (found_ColorsItem && !xmlNodeReader.IsEmptyElement)
                            {
                                al_Colors.Add(Color.Empty);
                            }
                            else
                            {
                                found_ColorsItem = true;
                            }
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("HeaderHeight"))
                        {
                            found_HeaderHeight = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("FooterHeight"))
                        {
                            found_FooterHeight = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("PdfFileName"))
                        {
                            // An empty PdfFileName element has no text and no end node, so no flag
                            // is raised; a raised flag would stay up and take the next text node.
                            if (xmlNodeReader.IsEmptyElement)
                            {
                                continue;
                            }
                            found_PdfFileName = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("PrintToPdf"))
                        {
                            found_PrintToPdf = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("PdfWriteMode"))
                        {
                            found_PdfWriteMode = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("PdfWriteTo"))
                        {
                            found_PdfWriteTo = true;
                            continue;
                        }
                        // The first SmartPrintRule element clears the current rules, so saved
                        // rules replace the defaults instead of being appended. Each rule is
                        // created and read by Serializer, and read is cleared because that call
                        // leaves the reader past the rule.
                        if (xmlNodeReader.Name.Equals("SmartPrintRule"))
                        {
                            if (first_SmartPrintRule)
                            {
                                this._smartPrintRulesCollection.Clear();
                                first_SmartPrintRule = false;
                            }
                            SmartPrintRule spr = (SmartPrintRule)Serializer.CreateObjectInstanceAndDeserialize(xmlNodeReader, typeof(SmartPrintRule));
                            if (spr != null)
                            {
                                this._smartPrintRulesCollection.Add(spr);
                            }
                            read = false;
                            continue;
                        }
                        // A whole collection element, written for an empty rule set, replaces the
                        // collection object.
                        if (xmlNodeReader.Name.Equals("SmartPrintRules"))
                        {
                            SmartPrintRulesCollection ss = (SmartPrintRulesCollection)Serializer.CreateObjectInstanceAndDeserialize(xmlNodeReader, typeof(SmartPrintRulesCollection));
                            this._smartPrintRulesCollection = ss;
                            continue;
                        }
                        // The margin is read from an extracted copy of the node into the existing
                        // margin object, then assigned back through Margin so an attached
                        // worksheet gets it again.
                        if (xmlNodeReader.Name.Equals("Margin"))
                        {
                            ((ISerializeSupport)this._margin).Deserialize(Serializer.ExtractNode(xmlNodeReader));
                            this.Margin = this._margin;
                            read = false;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("OutlineBorderClipped"))
                        {
                            found_OutlineBorderClipped = true;
                            continue;
                        }
                        if (xmlNodeReader.Name.Equals("Collated"))
                        {
                            found_Collated = true;
                            continue;
                        }
                        // Unknown element names fall through and are skipped.
                        break;
                    // Flags are tested in a fixed order and the first raised one takes the text;
                    // since each end element lowers its own flag, one flag is raised at a time in
                    // well-formed input.
                    case XmlNodeType.Text:
                        if (found_ZoomFactor)
                        {
                            // Goes through the setter, so a zoom outside 0 to 4 in the file is
                            // ignored.
                            this.ZoomFactor = XmlConvert.ToSingle(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_FirstPageNumber)
                        {
                            this.FirstPageNumber = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_Orientation)
                        {
                            this.Orientation = (PrintOrientation)Serializer.DeserializeEnumValue(xmlNodeReader.Value, typeof(PrintOrientation));
                            continue;
                        }
                        if (found_PrintType)
                        {
                            this.PrintType = (PrintType)Serializer.DeserializeEnumValue(xmlNodeReader.Value, typeof(PrintType));
                            continue;
                        }
                        if (found_PageOrder)
                        {
                            this.PageOrder = (PrintPageOrder)Serializer.DeserializeEnumValue(xmlNodeReader.Value, typeof(PrintPageOrder));
                            continue;
                        }
                        if (found_BestFitCols)
                        {
                            // Lowercasing turns True or False into the forms XmlConvert.ToBoolean
                            // accepts.
                            this.BestFitCols = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_BestFitRows)
                        {
                            this.BestFitRows = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_BestFitWithSpan)
                        {
                            this.BestFitWithSpan = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_PageStart)
                        {
                            // Goes through PageStart, which also resets the zero-based pageNumber.
                            this.PageStart = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_PageEnd)
                        {
                            this.PageEnd = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_ColStart)
                        {
                            // Print area bounds are set one at a time; with a sheet attached, each
                            // setter rebuilds the sheet's print area from the bounds it already
                            // holds.
                            this.ColStart = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_ColEnd)
                        {
                            this.ColEnd = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_RowStart)
                        {
                            this.RowStart = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_RowEnd)
                        {
                            this.RowEnd = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_Preview)
                        {
                            this.Preview = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_ShowBorder)
                        {
                            this.ShowBorder = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_ShowGrid)
                        {
                            this.ShowGrid = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_ShowColor)
                        {
                            this.ShowColor = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_ShowShadows)
                        {
                            this.ShowShadows = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_scaleWithDocHeaderFooter)
                        {
                            this.ScaleWithDocHeaderFooter = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_oddAndEvenPagesHeaderFooter)
                        {
                            this.OddAndEvenPagesHeaderFooter = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_differentFirstPageHeaderFooter)
                        {
                            this.DifferentFirstPageHeaderFooter = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_ShowColumnHeaders)
                        {
                            // The older bool element maps to Show or Hide, so Inherit cannot come
                            // from it.
                            this.ShowColumnHeader = (XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture))) ? PrintHeader.Show : PrintHeader.Hide;
                            continue;
                        }
                        if (found_ShowRowHeaders)
                        {
                            this.ShowRowHeader = (XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture))) ? PrintHeader.Show : PrintHeader.Hide;
                            continue;
                        }
                        if (found_ShowPrintDialog)
                        {
                            this.ShowPrintDialog = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_UseMax)
                        {
                            this.UseMax = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_UseSmartPrint)
                        {
                            this.UseSmartPrint = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_Opacity)
                        {
                            // Out-of-range opacity from the file is dropped by the setter.
                            this.Opacity = XmlConvert.ToInt32(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_PrintNotes)
                        {
                            this.PrintNotes = (PrintNotes)Serializer.DeserializeEnumValue(xmlNodeReader.Value, typeof(PrintNotes));
                            continue;
                        }
                        // Paper parts are kept in locals until the PaperSize end element.
                        if (found_PaperSize_Height)
                        {
                            paperSize_height = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_PaperSize_PaperName)
                        {
                            paperSize_name = xmlNodeReader.Value;
                            continue;
                        }
                        if (found_PaperSize_Width)
                        {
                            paperSize_width = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        // The non-short-circuit & gives the same result as && here, because both
                        // operands are plain bools.
                        if (found_PaperSize  & found_PaperSize_RawKind)
                        {
                            paperSize_rawKind = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_PaperSize & found_PaperSize_KindGc)
                        {
                            // The enum name written by SerializeEnum is parsed back into the
                            // spreadsheet paper size type.
                            paperKind = (GrapeCity.Spreadsheet.Printing.PaperSize)Serializer.DeserializeEnumValue(xmlNodeReader.Value, typeof(GrapeCity.Spreadsheet.Printing.PaperSize));
                            continue;
                        }
                        if (found_PrintShapes)
                        {
                            this.PrintShapes =XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_SmartPrintPagesTall)
                        {
                            this.SmartPrintPagesTall = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_SmartPrintPagesWide)
                        {
                            this.SmartPrintPagesWide = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_Centering)
                        {
                            this.Centering = (Centering)Serializer.DeserializeEnumValue(xmlNodeReader.Value, typeof(Centering));
                            continue;
                        }
                        if (found_RepeatColStart)
                        {
                            // With a sheet attached, each repeat setter rebuilds the sheet's title
                            // range around the bound already there.
                            this.RepeatColStart = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_RepeatColEnd)
                        {
                            this.RepeatColEnd = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_RepeatRowStart)
                        {
                            this.RepeatRowStart = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_RepeatRowEnd)
                        {
                            this.RepeatRowEnd = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        // Image and color item texts are buffered as strings and converted after
                        // the loop; image items are tested before color items.
                        if (found_FirstImagesItem)
                        {
                            al_FirstImages.Add(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_EvenImagesItem)
                        {
                            al_EvenImages.Add(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_ImagesItem)
                        {
                            al_Images.Add(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_FirstColorsItem)
                        {
                            al_FirstColors.Add(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_EvenColorsItem)
                        {
                            al_EvenColors.Add(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_ColorsItem)
                        {
                            al_Colors.Add(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_HeaderHeight)
                        {
                            this.HeaderHeight = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_FooterHeight)
                        {
                            this.FooterHeight = XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_PdfFileName)
                        {
                            // Only reached for a non-empty element, since the empty form raised no
                            // flag.
                            this.PdfFileName = xmlNodeReader.Value;
                            continue;
                        }
                        if (found_PrintToPdf)
                        {
                            this.PrintToPdf = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_PdfWriteMode)
                        {
                            // PDF enums come back from their integer form.
                            this.PdfWriteMode = (PdfWriteMode)XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_PdfWriteTo)
                        {
                            this.PdfWriteTo = (PdfWriteTo)XmlConvert.ToInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_ShowColumnHeader)
                        {
                            // The enum element holds the name written by SerializeEnum and can
                            // carry Inherit.
                            this.ShowColumnHeader = (PrintHeader)(Serializer.DeserializeEnumValue(xmlNodeReader.Value, typeof(PrintHeader)));
                            continue;
                        }
                        if (found_ShowRowHeader)
                        {
                            this.ShowRowHeader = (PrintHeader)(Serializer.DeserializeEnumValue(xmlNodeReader.Value, typeof(PrintHeader)));
                            continue;
                        }
                        if (found_ShowColumnFooter)
                        {
                            this.ShowColumnFooter = (PrintHeader)(Serializer.DeserializeEnumValue(xmlNodeReader.Value, typeof(PrintHeader)));
                            continue;
                        }
                        if (found_ShowColumnFooterEachPage)
                        {
                            this.ShowColumnFooterEachPage = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_ShowTitle)
                        {
                            this.ShowTitle = (PrintTitle)(Serializer.DeserializeEnumValue(xmlNodeReader.Value, typeof(PrintTitle)));
                            continue;
                        }
                        if (found_ShowSubtitle)
                        {
                            this.ShowSubtitle = (PrintTitle)(Serializer.DeserializeEnumValue(xmlNodeReader.Value, typeof(PrintTitle)));
                            continue;
                        }
                        if (found_Duplex)
                        {
                            this.Duplex = (System.Drawing.Printing.Duplex)(Serializer.DeserializeEnumValue(xmlNodeReader.Value, typeof(System.Drawing.Printing.Duplex)));
                            continue;
                        }
                        if (found_Copies)
                        {
                            // Copies is parsed as an unsigned number and narrowed to short with an
                            // unchecked cast, so 40000 would become -25536.
                            this.Copies = (short)XmlConvert.ToUInt32(xmlNodeReader.Value);
                            continue;
                        }
                        if (found_EnhancePreview)
                        {
                            this.EnhancePreview = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_ShowPageSetupButton)
                        {
                            this.ShowPageSetupButton = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_OutlineBorderClipped)
                        {
                            // Outline clipping and collation are written straight to the fields.
                            this._outlineBorderClipped = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (found_Collated)
                        {
                            this._collated = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        break;
                    // Each end element lowers only the flag it belongs to; the PaperSize end also
                    // builds the size from the parts gathered.
                    case XmlNodeType.EndElement:
                        if (found_ZoomFactor && xmlNodeReader.Name.Equals("ZoomFactor"))
                        {
                            found_ZoomFactor = false;
                        }
                        else if (found_FirstPageNumber && xmlNodeReader.Name.Equals("FirstPageNumber"))
                        {
                            found_FirstPageNumber = false;
                        }
                        else if (found_Orientation && xmlNodeReader.Name.Equals("Orientation"))
                        {
                            found_Orientation = false;
                        }
                        else if (found_PrintType && xmlNodeReader.Name.Equals("PrintType"))
                        {
                            found_PrintType = false;
                        }
                        else if (found_PageOrder && xmlNodeReader.Name.Equals("PageOrder"))
                        {
                            found_PageOrder = false;
                        }
                        else if (found_BestFitCols && xmlNodeReader.Name.Equals("BestFitCols"))
                        {
                            found_BestFitCols = false;
                        }
                        else if (found_BestFitRows && xmlNodeReader.Name.Equals("BestFitRows"))
                        {
                            found_BestFitRows = false;
                        }
                        else if (found_BestFitWithSpan && xmlNodeReader.Name.Equals("BestFitWithSpan"))
                        {
                            found_BestFitWithSpan = false;
                        }
                        else if (found_PageStart && xmlNodeReader.Name.Equals("PageStart"))
                        {
                            found_PageStart = false;
                        }
                        else if (found_PageEnd && xmlNodeReader.Name.Equals("PageEnd"))
                        {
                            found_PageEnd = false;
                        }
                        else if (found_ColStart && xmlNodeReader.Name.Equals("ColStart"))
                        {
                            found_ColStart = false;
                        }
                        else if (found_ColEnd && xmlNodeReader.Name.Equals("ColEnd"))
                        {
                            found_ColEnd = false;
                        }
                        else if (found_RowStart && xmlNodeReader.Name.Equals("RowStart"))
                        {
                            found_RowStart = false;
                        }
                        else if (found_RowEnd && xmlNodeReader.Name.Equals("RowEnd"))
                        {
                            found_RowEnd = false;
                        }
                        else if (found_Preview && xmlNodeReader.Name.Equals("Preview"))
                        {
                            found_Preview = false;
                        }
                        else if (found_ShowBorder && xmlNodeReader.Name.Equals("ShowBorder"))
                        {
                            found_ShowBorder = false;
                        }
                        else if (found_ShowGrid && xmlNodeReader.Name.Equals("ShowGrid"))
                        {
                            found_ShowGrid = false;
                        }
                        else if (found_ShowColor && xmlNodeReader.Name.Equals("ShowColor"))
                        {
                            found_ShowColor = false;
                        }
                        else if (found_ShowShadows && xmlNodeReader.Name.Equals("ShowShadows"))
                        {
                            found_ShowShadows = false;
                        }
                        else if (found_scaleWithDocHeaderFooter && xmlNodeReader.Name.Equals("ScaleWithDocHeaderFooter"))
                        {
                            found_scaleWithDocHeaderFooter = false;
                        }
                        else if (found_oddAndEvenPagesHeaderFooter && xmlNodeReader.Name.Equals("OddAndEvenPagesHeaderFooter"))
                        {
                            found_oddAndEvenPagesHeaderFooter = false;
                        }
                        else if (found_differentFirstPageHeaderFooter && xmlNodeReader.Name.Equals("DifferentFirstPageHeaderFooter"))
                        {
                            found_differentFirstPageHeaderFooter = false;
                        }
                        else if (found_ShowColumnHeader && xmlNodeReader.Name.Equals("ShowColumnHeader"))
                        {
                            found_ShowColumnHeader = false;
                        }
                        else if (found_ShowColumnHeaders && xmlNodeReader.Name.Equals("ShowColumnHeaders"))
                        {
                            found_ShowColumnHeaders = false;
                        }
                        else if (found_ShowRowHeader && xmlNodeReader.Name.Equals("ShowRowHeader"))
                        {
                            found_ShowRowHeader = false;
                        }
                        else if (found_ShowColumnFooter && xmlNodeReader.Name.Equals("ShowColumnFooter"))
                        {
                            found_ShowColumnFooter = false;
                        }
                        else if (found_ShowColumnFooterEachPage && xmlNodeReader.Name.Equals("ShowColumnFooterEachPage"))
                        {
                            found_ShowColumnFooterEachPage = false;
                        }
                        else if (found_ShowTitle && xmlNodeReader.Name.Equals("ShowTitle"))
                        {
                            found_ShowTitle = false;
                        }
                        else if (found_Duplex && xmlNodeReader.Name.Equals("Duplex"))
                        {
                            found_Duplex = false;
                        }
                        else if (found_Copies && xmlNodeReader.Name.Equals("Copies"))
                        {
                            found_Copies = false;
                        }
                        else if (found_EnhancePreview && xmlNodeReader.Name.Equals("EnhancePreview"))
                        {
                            found_EnhancePreview = false;
                        }
                        else if (found_ShowPageSetupButton && xmlNodeReader.Name.Equals("ShowPageSetupButton"))
                        {
                            found_ShowPageSetupButton = false;
                        }
                        else if (found_ShowSubtitle && xmlNodeReader.Name.Equals("ShowSubtitle"))
                        {
                            found_ShowSubtitle = false;
                        }
                        else if (found_ShowRowHeaders && xmlNodeReader.Name.Equals("ShowRowHeaders"))
                        {
                            found_ShowRowHeaders = false;
                        }
                        else if (found_ShowPrintDialog && xmlNodeReader.Name.Equals("ShowPrintDialog"))
                        {
                            found_ShowPrintDialog = false;
                        }
                        else if (found_UseMax && xmlNodeReader.Name.Equals("UseMax"))
                        {
                            found_UseMax = false;
                        }
                        else if (found_UseSmartPrint && xmlNodeReader.Name.Equals("UseSmartPrint"))
                        {
                            found_UseSmartPrint = false;
                        }
                        else if (found_Opacity && xmlNodeReader.Name.Equals("Opacity"))
                        {
                            found_Opacity = false;
                        }
                        else if (found_PrintNotes && xmlNodeReader.Name.Equals("PrintNotes"))
                        {
                            found_PrintNotes = false;
                        }
                        else if (found_PaperSize && xmlNodeReader.Name.Equals("Height"))
                        {
                            found_PaperSize_Height = false;
                        }
                        else if (found_PaperSize && xmlNodeReader.Name.Equals("PaperName"))
                        {
                            found_PaperSize_PaperName = false;
                        }
                        else if (found_PaperSize && xmlNodeReader.Name.Equals("Width"))
                        {
                            found_PaperSize_Width = false;
                        }
                        else if (found_PaperSize & found_PaperSize_RawKind && xmlNodeReader.Name.Equals("RawKind"))
                        {
                            found_PaperSize_RawKind = false;
                        }
                        else if (found_PaperSize & found_PaperSize_KindGc && xmlNodeReader.Name.Equals("KindGc"))
                        {
                            found_PaperSize_KindGc = false;
                        }
                        else if (found_PaperSize && xmlNodeReader.Name.Equals("PaperSize"))
                        {
                            // A named KindGc kind becomes a PaperSize carrying only that name with
                            // zero width and height, the form ApplyToSheetPageSetup passes on by
                            // enum. Otherwise the size is built from the stored name and
                            // dimensions, which default to null and 0 when absent.
                            if (paperKind != (GrapeCity.Spreadsheet.Printing.PaperSize)(-1) && paperKind != GrapeCity.Spreadsheet.Printing.PaperSize.Custom)
                            {
                                this.PaperSize = new System.Drawing.Printing.PaperSize(paperKind.ToString(), 0, 0);
                            }
                            else
                            {
                                this.PaperSize = new System.Drawing.Printing.PaperSize(paperSize_name, paperSize_width, paperSize_height);
                                // -1 means no RawKind element was read.
                                if (paperSize_rawKind != -1)
                                {
                                    this.PaperSize.RawKind = paperSize_rawKind;
                                }
                            }
                            // Lowered last, after the size is built, so nested part names seen
                            // later are not taken as paper parts.
                            found_PaperSize = false;
                        }
                        else if (found_PrintShapes && xmlNodeReader.Name.Equals("PrintShapes"))
                        {
                            found_PrintShapes = false;
                        }
                        else if (found_Centering && xmlNodeReader.Name.Equals("Centering"))
                        {
                            found_Centering = false;
                        }
                        else if (found_RepeatColStart && xmlNodeReader.Name.Equals("RepeatColStart"))
                        {
                            found_RepeatColStart = false;
                        }
                        else if (found_RepeatColEnd && xmlNodeReader.Name.Equals("RepeatColEnd"))
                        {
                            found_RepeatColEnd = false;
                        }
                        else if (found_RepeatRowStart && xmlNodeReader.Name.Equals("RepeatRowStart"))
                        {
                            found_RepeatRowStart = false;
                        }
                        else if (found_RepeatRowEnd && xmlNodeReader.Name.Equals("RepeatRowEnd"))
                        {
                            found_RepeatRowEnd = false;
                        }
                        else if (found_FirstImages && xmlNodeReader.Name.Equals("FirstImages"))
                        {
                            found_FirstImages = false;
                            if (found_FirstImagesItem)
                            {
                                found_FirstImagesItem = false;
                            }
                        }
                        else if (found_EvenImages && xmlNodeReader.Name.Equals("EvenImages"))
                        {
                            found_EvenImages = false;
                            if (found_EvenImagesItem)
                            {
                                found_EvenImagesItem = false;
                            }
                        }
                        else if (found_Images && xmlNodeReader.Name.Equals("Images"))
                        {
                            found_Images = false;
                            if (found_ImagesItem)
                            {
                                found_ImagesItem = false;
                            }
                        }
                        else if (found_FirstImagesItem && xmlNodeReader.Name.Equals("ImagesItem"))
                        {
                            found_FirstImagesItem = false;
                        }
                        else if (found_EvenImagesItem && xmlNodeReader.Name.Equals("ImagesItem"))
                        {
                            found_EvenImagesItem = false;
                        }
                        else if (found_ImagesItem && xmlNodeReader.Name.Equals("ImagesItem"))
                        {
                            found_ImagesItem = false;
                        }
                        else if (found_FirstColors && xmlNodeReader.Name.Equals("FirstColors"))
                        {
                            found_FirstColors = false;
                            if (found_FirstColorsItem)
                            {
                                found_FirstColorsItem = false;
                            }
                        }
                        else if (found_EvenColors && xmlNodeReader.Name.Equals("EvenColors"))
                        {
                            found_EvenColors = false;
                            if (found_EvenColorsItem)
                            {
                                found_EvenColorsItem = false;
                            }
                        }
                        else if (found_Colors && xmlNodeReader.Name.Equals("Colors"))
                        {
                            found_Colors = false;
                            if (found_ColorsItem)
                            {
                                found_ColorsItem = false;
                            }
                        }
                        else if (found_FirstColorsItem && xmlNodeReader.Name.Equals("ColorItem"))
                        {
                            found_FirstColorsItem = false;
                        }
                        else if (found_EvenColorsItem && xmlNodeReader.Name.Equals("ColorItem"))
                        {
                            found_EvenColorsItem = false;
                        }
                        else if (found_ColorsItem && xmlNodeReader.Name.Equals("ColorItem"))
                        {
                            found_ColorsItem = false;
                        }
                        else if (found_SmartPrintPagesTall && xmlNodeReader.Name.Equals("SmartPrintPagesTall"))
                        {
                            found_SmartPrintPagesTall = false;
                        }
                        else if (found_SmartPrintPagesWide && xmlNodeReader.Name.Equals("SmartPrintPagesWide"))
                        {
                            found_SmartPrintPagesWide = false;
                        }
                        else if (found_HeaderHeight && xmlNodeReader.Name.Equals("HeaderHeight"))
                        {
                            found_HeaderHeight = false;
                        }
                        else if (found_FooterHeight && xmlNodeReader.Name.Equals("FooterHeight"))
                        {
                            found_FooterHeight = false;
                        }
                        else if (found_PdfFileName && xmlNodeReader.Name.Equals("PdfFileName"))
                        {
                            found_PdfFileName = false;
                        }
                        else if (found_PrintToPdf && xmlNodeReader.Name.Equals("PrintToPdf"))
                        {
                            found_PrintToPdf = false;
                        }
                        else if (found_PdfWriteMode && xmlNodeReader.Name.Equals("PdfWriteMode"))
                        {
                            found_PdfWriteMode = false;
                        }
                        else if (found_PdfWriteTo && xmlNodeReader.Name.Equals("PdfWriteTo"))
                        {
                            found_PdfWriteTo = false;
                        }
                        else if (found_OutlineBorderClipped && xmlNodeReader.Name.Equals("OutlineBorderClipped"))
                        {
                            found_OutlineBorderClipped = false;
                        }
                        else if (found_Collated && xmlNodeReader.Name.Equals("Collated"))
                        {
                            found_Collated = false;
                        }
                        break;
                }
            }
            // After the loop, the color and image lists are turned into arrays. Each color is
            // parsed with ColorTranslator.FromHtml, which expects the color text that
            // Serializer.SerializeColor wrote; each image is read from the text SerializeImage wrote.
            int num;
            num = al_Colors.Count;
            // Lists are converted only when they hold items; otherwise the existing arrays are
            // kept rather than cleared.
            if (num > 0)
            {
                this.colors = new Color[num];
                for (int i = 0; i < num; i++)
                {
                    this.colors[i] = ColorTranslator.FromHtml((string)al_Colors[i]);
                }
            }
            if (al_FirstColors.Count > 0)
                this.firstColors = Array.ConvertAll(al_FirstColors.ToArray(), c => ColorTranslator.FromHtml((string)c));
            if (al_EvenColors.Count > 0)
                this.evenColors = Array.ConvertAll(al_EvenColors.ToArray(), c => ColorTranslator.FromHtml((string)c));
            if (al_Images.Count > 0)
                this.images = Array.ConvertAll(al_Images.ToArray(), v => Serializer.DeserializeImage((string)v));
            if (al_FirstImages.Count > 0)
                this.firstImages = Array.ConvertAll(al_FirstImages.ToArray(), v => Serializer.DeserializeImage((string)v));
            if (al_EvenImages.Count > 0)
                this.evenImages = Array.ConvertAll(al_EvenImages.ToArray(), v => Serializer.DeserializeImage((string)v));
            // Returns true on every path; bad numbers or booleans surface as exceptions from
            // XmlConvert instead.
            return true;
        }
        #endregion
    }
}
