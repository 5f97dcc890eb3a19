/*
 * Renders pages into a PDF document by raising events that callers draw on, then writes the result
 * with optional security. SaveToFile and SaveToStream raise BeginPrint and then run PrintToMemory.
 * For each page, PrintToMemory raises PreparePage with a cloned PdfPageSettings and PageRendering
 * with graphics and rectangles, until a handler stops asking for more pages; the bytes are then
 * written and EndPrint is raised. Alternatively, StartAccumulation keeps one Document in
 * _printDocmement across calls and appends pages each time, and WriteTo or Save later writes it
 * and can dispose it. The _isPrintToMemory flag selects between the two modes, and WriteTo always
 * clears it.
 */
using FarPoint.PDF;
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Printing;
using FarPoint.PDF.Objects;

internal class PdfExporter
{
    #region fields
    /// <summary>
    /// Created lazily by the PageSettings getter. Each page renders from a clone of it, so
    /// assignments a handler makes to the clone's properties do not reach it.
    /// </summary>
    private PdfPageSettings _pageSetup;
    private string _author = string.Empty;
    private string _createor = string.Empty;
    private string _producer = string.Empty;
    private string _subject = string.Empty;
    private string _title = string.Empty;
    /// <summary>
    /// Captured when the exporter is constructed, not when the document is written.
    /// </summary>
    private DateTime _createdDate = DateTime.Now;
    /// <summary>
    /// Backs AdjustForMargins; when true, PrintToMemory moves the drawing origin to the top-left
    /// margin corner.
    /// </summary>
    private bool _port = false;
    /// <summary>
    /// True from StartAccumulation until the next WriteTo. While it is set, PrintToMemory renders
    /// into the retained document and writes nothing.
    /// </summary>
    private bool _isPrintToMemory = false;
    /// <summary>
    /// Document retained in accumulation mode. It is disposed and cleared on Abort, on WriteTo with
    /// cleanup, or by ResetDocument.
    /// </summary>
    private Document _printDocmement = null;
    private FarPoint.PDF.PdfSecurity _security = null;
    private DataChangedHandler2 _printStartEvent;
    private PrintEventHandler _beginPrintEvent;
    private PrintEventHandler _afterPrintEvent;
    private DataChangedHandler _callback;
    #endregion
    #region constructors

    /// <summary>
    /// Sets default Creator and Producer metadata, which callers can overwrite before the document
    /// is created.
    /// </summary>
    public PdfExporter()
    {
        this.Producer = "SOLDENIX Spread for .NET";
        this.Creator = "SOLDENIX Spread for .NET";
    }

    /// <summary>
    /// Stores the security settings that each Writer receives when the document is written.
    /// </summary>
    public PdfExporter(FarPoint.PDF.PdfSecurity security): this()
    {
        this._security = security;
    }

    #endregion
    #region property

    public PdfPageSettings PageSettings
    {
        get
        {
            if (this._pageSetup == null)
            {
                this._pageSetup = new PdfPageSettings();
            }
            return this._pageSetup;
        }
        set
        {
            this._pageSetup = value;
        }
    }
    public string Author
    {
        get
        {
            return this._author;
        }
        set
        {
            this._author = value;
        }
    }
    public string Title
    {
        get
        {
            return this._title;
        }
        set
        {
            this._title = value;
        }
    }
    public string Subject
    {
        get
        {
            return this._subject;
        }
        set
        {
            this._subject = value;
        }
    }
    public string Creator
    {
        get
        {
            return this._createor;
        }
        set
        {
            this._createor = value;
        }
    }

    public string Producer
    {
        get
        {
            return this._producer;
        }
        set
        {
            this._producer = value;
        }
    }

    public DateTime CreationDate
    {
        get
        {
            return this._createdDate;
        }
        set
        {
            this._createdDate = value;
        }
    }

    /// <summary>
    /// When true, PrintToMemory shifts the page rectangle by the margins, so drawing coordinates
    /// start at the top-left margin corner.
    /// </summary>
    public bool AdjustForMargins
    {
        get { return this._port; }
        set { this._port = value; }
    }
    public FarPoint.PDF.PdfSecurity Security
    {
        get { return this._security; }
        set { this._security = value; }
    }
    #endregion
    #region event
    /// <summary>
    /// The accessors retry Combine or Remove followed by CompareExchange until the field still
    /// holds the value read at the start, so concurrent subscriptions are not lost. BeginPrint,
    /// EndPrint and PreparePage use the same loop.
    /// </summary>
    public event DataChangedHandler2 PageRendering
    {
        add
        {
            DataChangedHandler2 printEvent = this._printStartEvent;
            DataChangedHandler2 printEvent2;
            do
            {
                printEvent2 = printEvent;
                DataChangedHandler2 value2 = (DataChangedHandler2)System.Delegate.Combine(printEvent2, value);
                printEvent = System.Threading.Interlocked.CompareExchange<DataChangedHandler2>(ref this._printStartEvent, value2, printEvent2);
            }
            while ((object)printEvent != (object)printEvent2);
        }
        remove
        {
            DataChangedHandler2 printEvent = this._printStartEvent;
            DataChangedHandler2 printEvent2;
            do
            {
                printEvent2 = printEvent;
                DataChangedHandler2 value2 = (DataChangedHandler2)System.Delegate.Remove(printEvent2, value);
                printEvent = System.Threading.Interlocked.CompareExchange<DataChangedHandler2>(ref this._printStartEvent, value2, printEvent2);
            }
            while ((object)printEvent != (object)printEvent2);
        }
    }

    /// <summary>
    /// Raised once per page after PreparePage. Handlers draw through e.Graphics and must set
    /// HasMorePages to get another page, or Abort to drop the document.
    /// </summary>
    protected virtual void OnPageRendering(PdfPageEventArgs e)
    {
        if (this._printStartEvent != null)
        {
            this._printStartEvent(this, e);
        }
    }

    public event System.Drawing.Printing.PrintEventHandler BeginPrint
    {
        add
        {
            System.Drawing.Printing.PrintEventHandler printEventHandler = this._beginPrintEvent;
            System.Drawing.Printing.PrintEventHandler printEventHandler2;
            do
            {
                printEventHandler2 = printEventHandler;
                System.Drawing.Printing.PrintEventHandler value2 = (System.Drawing.Printing.PrintEventHandler)System.Delegate.Combine(printEventHandler2, value);
                printEventHandler = System.Threading.Interlocked.CompareExchange<System.Drawing.Printing.PrintEventHandler>(ref this._beginPrintEvent, value2, printEventHandler2);
            }
            while ((object)printEventHandler != (object)printEventHandler2);
        }
        remove
        {
            System.Drawing.Printing.PrintEventHandler printEventHandler = this._beginPrintEvent;
            System.Drawing.Printing.PrintEventHandler printEventHandler2;
            do
            {
                printEventHandler2 = printEventHandler;
                System.Drawing.Printing.PrintEventHandler value2 = (System.Drawing.Printing.PrintEventHandler)System.Delegate.Remove(printEventHandler2, value);
                printEventHandler = System.Threading.Interlocked.CompareExchange<System.Drawing.Printing.PrintEventHandler>(ref this._beginPrintEvent, value2, printEventHandler2);
            }
            while ((object)printEventHandler != (object)printEventHandler2);
        }
    }

    /// <summary>
    /// Called by SaveToFile, SaveToStream and TryBeginPrint; a handler that sets Cancel stops them
    /// before any page is rendered.
    /// </summary>
    protected virtual void OnBeginPrint(System.Drawing.Printing.PrintEventArgs e)
    {
        if ((object)this._beginPrintEvent != null)
        {
            this._beginPrintEvent(this, e);
        }
    }

    public event System.Drawing.Printing.PrintEventHandler EndPrint
    {
        add
        {
            System.Drawing.Printing.PrintEventHandler printEventHandler = this._afterPrintEvent;
            System.Drawing.Printing.PrintEventHandler printEventHandler2;
            do
            {
                printEventHandler2 = printEventHandler;
                System.Drawing.Printing.PrintEventHandler value2 = (System.Drawing.Printing.PrintEventHandler)System.Delegate.Combine(printEventHandler2, value);
                printEventHandler = System.Threading.Interlocked.CompareExchange<System.Drawing.Printing.PrintEventHandler>(ref this._afterPrintEvent, value2, printEventHandler2);
            }
            while ((object)printEventHandler != (object)printEventHandler2);
        }
        remove
        {
            System.Drawing.Printing.PrintEventHandler printEventHandler = this._afterPrintEvent;
            System.Drawing.Printing.PrintEventHandler printEventHandler2;
            do
            {
                printEventHandler2 = printEventHandler;
                System.Drawing.Printing.PrintEventHandler value2 = (System.Drawing.Printing.PrintEventHandler)System.Delegate.Remove(printEventHandler2, value);
                printEventHandler = System.Threading.Interlocked.CompareExchange<System.Drawing.Printing.PrintEventHandler>(ref this._afterPrintEvent, value2, printEventHandler2);
            }
            while ((object)printEventHandler != (object)printEventHandler2);
        }
    }

    /// <summary>
    /// Raised after a save even when rendering was aborted. A Cancel set here is read only by
    /// TryEndPrint.
    /// </summary>
    protected virtual void OnEndPrint(System.Drawing.Printing.PrintEventArgs e)
    {
        if ((object)this._afterPrintEvent != null)
        {
            this._afterPrintEvent(this, e);
        }
    }

    public event DataChangedHandler PreparePage
    {
        add
        {
            DataChangedHandler printEvent = this._callback;
            DataChangedHandler printEvent2;
            do
            {
                printEvent2 = printEvent;
                DataChangedHandler value2 = (DataChangedHandler)System.Delegate.Combine(printEvent2, value);
                printEvent = System.Threading.Interlocked.CompareExchange<DataChangedHandler>(ref this._callback, value2, printEvent2);
            }
            while ((object)printEvent != (object)printEvent2);
        }
        remove
        {
            DataChangedHandler printEvent = this._callback;
            DataChangedHandler printEvent2;
            do
            {
                printEvent2 = printEvent;
                DataChangedHandler value2 = (DataChangedHandler)System.Delegate.Remove(printEvent2, value);
                printEvent = System.Threading.Interlocked.CompareExchange<DataChangedHandler>(ref this._callback, value2, printEvent2);
            }
            while ((object)printEvent != (object)printEvent2);
        }
    }

    /// <summary>
    /// Raised before each page is created. The handler receives a fresh clone of PageSettings,
    /// which PrintToMemory then uses for that page's size and margins.
    /// </summary>
    protected virtual void OnPreparePage(PdfPageSettingsEventArgs e)
    {
        if (this._callback != null)
        {
            this._callback(this, e);
        }
    }
    #endregion

    /// <summary>
    /// Returns silently on a null or empty name. Pages render into memory first, so the file is
    /// created only when rendering finishes without Abort. A cancelled BeginPrint skips EndPrint,
    /// but an aborted render does not.
    /// </summary>
    public void SaveToFile(string fileName)
    {
        if (fileName == null || fileName.Length == 0)
        {
            return;
        }
        PrintEventArgs beginArgs = new PrintEventArgs();
        this.OnBeginPrint(beginArgs);
        if (beginArgs.Cancel)
        {
            return;
        }

        MemoryStream memoryStream = new MemoryStream();
        Stream stream = null;
        try
        {
            if (this.PrintToMemory(memoryStream))
            {
                // File.Create replaces any existing file of that name.
                stream = File.Create(fileName);
                byte[] array = memoryStream.ToArray();
                stream.Write(array, 0, array.Length);
            }
        }
        finally
        {
            if (stream != null)
            {
                stream.Close();
            }
            memoryStream.Close();
        }
        this.OnEndPrint(new PrintEventArgs());
    }

    /// <summary>
    /// Writes the finished bytes at the stream's current position and leaves the stream open. A
    /// null stream or a cancelled BeginPrint writes nothing and raises no EndPrint.
    /// </summary>
    public void SaveToStream(Stream stream)
    {
        if ((object)stream == null)
        {
            return;
        }
        PrintEventArgs beginArgs = new PrintEventArgs();
        this.OnBeginPrint(beginArgs);
        if (beginArgs.Cancel)
        {
            return;
        }
        MemoryStream memoryStream = new MemoryStream();
        try
        {
            if (this.PrintToMemory(memoryStream))
            {
                byte[] array = memoryStream.ToArray();
                stream.Write(array, 0, array.Length);
            }
        }
        finally
        {
            memoryStream.Close();
        }
        this.OnEndPrint(new PrintEventArgs());
    }

    /// <summary>
    /// Returns false only when a null stream is passed outside accumulation mode or a handler
    /// aborts; otherwise it returns true. Outside accumulation the finished document is written to
    /// ms and disposed. Inside accumulation, pages go to the retained document and ms is ignored,
    /// so a save called then writes zero bytes.
    /// </summary>
    private bool PrintToMemory(MemoryStream ms)
    {
        if (!this._isPrintToMemory && (object)ms == null)
        {
            return false;
        }
        Document document = this.GetDocument();

        while (true)
        {
            // A fresh clone per page lets PreparePage change this page's settings alone. The loop
            // keeps v, so replacing e.Settings in the handler has no effect.
            PdfPageSettings v = this.PageSettings.Clone() as PdfPageSettings;
            this.OnPreparePage(new PdfPageSettingsEventArgs(v));
            PageObject pageObject = document.Pages.CreatePage();
            SizeF size = System.Drawing.SizeF.Empty;
            size.Width = (float)GraphicsRenderer.ConvertUnitWithDirection(v.Bounds.Width, GraphicsUnit.Display, GraphicsUnit.Point, 2);
            size.Height = (float)GraphicsRenderer.ConvertUnitWithDirection(v.Bounds.Height, GraphicsUnit.Display, GraphicsUnit.Point, 2);
            // Conversion results below zero are clamped so the page size is never negative.
            if (size.Width < 0.0f) size.Width = 0.0f;
            if (size.Height < 0.0f) size.Height = 0.0f;

            pageObject.PaperSize = size;
            // Drawing stays in display units, matching the bounds and margin rectangles passed to
            // handlers.
            PdfGraphics pdfGraphics = new PdfGraphics(pageObject.GetGraphics());
            pdfGraphics.PageUnit = GraphicsUnit.Display;
            // The desktop window's DC is borrowed only to read capability index 88 into Dpi, and
            // it is released right after.
            IntPtr hwnd = PdfExporter.GetDesktopWindow();
            IntPtr dC = PdfExporter.GetDC(hwnd);

            pdfGraphics.Dpi = (short)PdfExporter.GetDeviceCaps(dC, 88);
            PdfExporter.ReleaseDC(hwnd, dC);

            Rectangle rectangle = v.Bounds;
            // Insets the page by the margins: an 850 x 1100 page with 100 on each side gives a
            // drawing area at (100, 100) of 650 x 900. Margins wider than the page produce a
            // negative width or height.
            Rectangle drawRectangle = new Rectangle(v.Margins.Left, v.Margins.Top, rectangle.Width - (v.Margins.Left + v.Margins.Right), rectangle.Height - (v.Margins.Top + v.Margins.Bottom));
            // With AdjustForMargins the same example gives a draw area at (0, 0) of 650 x 900 and
            // a page rectangle at (-100, -100), so handlers draw relative to the margin corner.
            if (this._port)
            {
                rectangle.X -= drawRectangle.X;
                rectangle.Y -= drawRectangle.Y;
                drawRectangle.Y = 0;
                drawRectangle.X = 0;
            }
            // The inset rectangle becomes PageBounds and the full page rectangle becomes
            // PrintBounds.
            PdfPageEventArgs pe = new PdfPageEventArgs(pdfGraphics, drawRectangle, rectangle, v);
            // Handlers must finish drawing during this call, because the page content is disposed
            // right after it returns.
            this.OnPageRendering(pe);
            ((PDFObject)pdfGraphics.PageContent).Dispose();
            // Abort disposes the whole document, including pages kept from earlier
            // StartAccumulation calls, and returns false without writing.
            if (pe.Abort)
            {
                document.Dispose();
                this._printDocmement = null;
                return false;
            }
            // HasMorePages starts false on each new event args, so only one page is rendered
            // unless a handler asks for more.
            if (!pe.HasMorePages)
            {
                break;
            }
        }
        // Outside accumulation the document is complete, so it is written and disposed here. In
        // accumulation mode it stays in _printDocmement for WriteTo.
        if (!this._isPrintToMemory)
        {
            Writer writer = new Writer(document, ms, this._security);
            writer.Flush();
            writer.Close();
            document.Dispose();
        }
        return true;
    }

    /// <summary>
    /// In accumulation mode an existing retained document is reused, so pages from several calls
    /// join one file; otherwise a new document is built. Metadata is copied only at creation, so
    /// later changes to Author and the other properties do not reach a reused document.
    /// </summary>
    private Document GetDocument()
    {
        if (this._isPrintToMemory && (object)this._printDocmement != null)
        {
            return this._printDocmement;
        }
        Document document = new Document();
        document.Info.Author = this.Author;
        document.Info.Creator = this.Creator;
        document.Info.Title = this.Title;
        document.Info.Subject = this.Subject;
        document.Info.Producer = this.Producer;
        document.Info.CreationDate = this.CreationDate;
        if (this._isPrintToMemory)
        {
            this._printDocmement = document;
        }
        return document;
    }

    /// <summary>
    /// Enters accumulation mode and renders pages into the retained document; calling it again
    /// appends more pages. It raises neither BeginPrint nor EndPrint, which TryBeginPrint and
    /// TryEndPrint provide. The pages are written only by WriteTo or Save.
    /// </summary>
    public void StartAccumulation()
    {
        this._isPrintToMemory = true;
        this.PrintToMemory(null);
    }

    /// <summary>
    /// Raises BeginPrint on its own and returns false when a handler sets Cancel; PrintEventArgs
    /// derives from CancelEventArgs.
    /// </summary>
    public bool TryBeginPrint()
    {
        PrintEventArgs arg = new PrintEventArgs();
        this.OnBeginPrint(arg);
        if (((System.ComponentModel.CancelEventArgs)arg).Cancel)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Raises EndPrint and returns false when a handler sets Cancel; no other state changes.
    /// </summary>
    public bool TryEndPrint()
    {
        PrintEventArgs arg = new PrintEventArgs();
        this.OnEndPrint(arg);
        if (((System.ComponentModel.CancelEventArgs)arg).Cancel)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Writes the accumulated document, passing true both for closing the stream and for disposing
    /// the document afterwards.
    /// </summary>
    public void Save(Stream stream)
    {
        this.WriteTo(stream, true, true);
    }

    /// <summary>
    /// Seeks to the start first, so the stream must support seeking and output begins at offset
    /// zero. A document is written only in accumulation mode, and accumulation mode ends either
    /// way. Without cleanup the document stays retained, so a later StartAccumulation keeps
    /// appending to it.
    /// </summary>
    public void WriteTo(Stream stream, bool closeSream, bool cleanup)
    {
        try
        {
            stream.Seek(0L, SeekOrigin.Begin);
            if (this._isPrintToMemory && (object)this._printDocmement != null)
            {
                Writer writer = new Writer(this._printDocmement, stream, this._security);
                writer.Flush();
                writer.Close(closeSream);
            }
        }
        finally
        {
            this._isPrintToMemory = false;
            if (cleanup)
            {
                if ((object)this._printDocmement != null)
                {
                    this._printDocmement.Dispose();
                }
                this._printDocmement = null;
            }
        }
    }

    /// <summary>
    /// Disposes the retained document without changing accumulation mode. If accumulation is still
    /// on, the next StartAccumulation begins a new document.
    /// </summary>
    public void ResetDocument()
    {
        if ((object)this._printDocmement != null)
        {
            this._printDocmement.Dispose();
        }
        this._printDocmement = null;
    }

    /// <summary>
    /// Win32 imports that PrintToMemory uses to read a device capability from the desktop window's
    /// DC.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    internal extern static IntPtr GetDesktopWindow();
    [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
    internal extern static int GetDeviceCaps(IntPtr hdc, int nIndex);
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    internal extern static IntPtr GetDC(IntPtr hwnd);
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    internal extern static int ReleaseDC(IntPtr hwnd, IntPtr hdc);

    public enum PdfCode
    {
        Value0 = 0,
        Value2 = 2,
        Value4 = 4,
        Value6 = 6,
        Value8 = 8,
        Value10 = 10,
        Value12 = 12,
        Value14 = 14,
        Value16 = 16,
        Value18 = 18,
        Value20 = 20,
        Value22 = 22,
        Value24 = 24,
        Value26 = 26,
        Value28 = 28,
        Value30 = 30,
        Value32 = 32,
        Value34 = 34,
        Value36 = 36,
        Value38 = 38,
        Value40 = 40,
        Value42 = 42,
        Value44 = 44,
        Value45 = 45,
        Value88 = 88,
        Value90 = 90,
        Value104 = 104,
        Value106 = 106,
        Value108 = 108,
        Value110 = 110,
        Value111 = 111,
        Value112 = 112,
        Value113 = 113,
        Value114 = 114,
        Value115 = 115,
        Value116 = 116,
        Value117 = 117,
        Value118 = 118,
        Value119 = 119
    }
}
