/// <summary>
/// Carries one page's graphics, two rectangles and cloned settings to PageRendering handlers. It
/// returns the Abort and HasMorePages flags, which PrintToMemory reads after the handlers run to
/// stop, continue or finish.
/// </summary>
internal class PdfPageEventArgs : System.EventArgs
{
    #region

    private FarPoint.PDF.PdfGraphics _pdfGraphics;

    private System.Drawing.Rectangle _drawRectangle;

    private System.Drawing.Rectangle _contentsRectangle;

    private FarPoint.PDF.PdfPageSettings _pageSettings;

    private bool _end;

    private bool _iscallback;
    #endregion
    #region

    public PdfPageEventArgs(FarPoint.PDF.PdfGraphics pdfGraphics, System.Drawing.Rectangle drawRectangle, System.Drawing.Rectangle contentsRectangle, FarPoint.PDF.PdfPageSettings pageSettings)
    {
        this._pdfGraphics = pdfGraphics;

        this._drawRectangle = drawRectangle;

        this._contentsRectangle = contentsRectangle;

        this._pageSettings = pageSettings;
    }

    #endregion

    #region

    public bool Abort
    {
        get
        {
            return this._end;
        }
        set
        {
            this._end = value;
        }
    }

    /// <summary>
    /// Defaults to false, so rendering ends after this page unless a handler sets it.
    /// </summary>
    public bool HasMorePages
    {
        get
        {
            return this._iscallback;
        }
        set
        {
            this._iscallback = value;
        }
    }

    public FarPoint.PDF.PdfGraphics Graphics
    {
        get
        {
            return this._pdfGraphics;
        }
    }

    /// <summary>
    /// Returns the margin-inset drawing rectangle, which sits at 0,0 when AdjustForMargins is on.
    /// </summary>
    public System.Drawing.Rectangle PageBounds
    {
        get
        {
            return this._drawRectangle;
        }
    }

    /// <summary>
    /// Returns the full page rectangle, which is shifted by the margins when AdjustForMargins is
    /// on.
    /// </summary>
    public System.Drawing.Rectangle PrintBounds
    {
        get
        {
            return this._contentsRectangle;
        }
    }

    public FarPoint.PDF.PdfPageSettings Settings
    {
        get
        {
            return this._pageSettings;
        }
    }

    #endregion
}
