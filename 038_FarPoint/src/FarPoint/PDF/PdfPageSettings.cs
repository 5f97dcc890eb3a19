/*
 * Holds one page's orientation, paper size and margins and derives the page rectangle from them.
 * Paper size and margins are filled lazily with defaults when unset. Clone gives each copy its own
 * margins, while the paper size object stays shared.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace FarPoint.PDF;

internal class PdfPageSettings : System.ICloneable
{
    #region fields

    private bool _landscape;
    private PaperSize _paperSize;
    private Margins _margins;
    #endregion

    #region constructors

    /// <summary>
    /// Copies the landscape flag and the Margins reference from the printing settings. If reading
    /// PaperSize throws, Letter at 850 x 1100 is used instead; PaperSize measures in hundredths of
    /// an inch, so that is 8.5 x 11 inches.
    /// </summary>
    public PdfPageSettings(PageSettings pageSettings)
    {
        this._landscape = pageSettings.Landscape;
        this._margins = pageSettings.Margins;
        try
        {
            this._paperSize = pageSettings.PaperSize;
        }
        catch
        {
            this._paperSize = new PaperSize("Letter", 850, 1100);
        }
    }

    /// <summary>
    /// Leaves every field unset, so the PaperSize and Margins getters supply defaults on first
    /// read.
    /// </summary>
    public PdfPageSettings() { }

    #endregion

    #region property

    /// <summary>
    /// Swaps width and height in landscape, so Letter 850 x 1100 yields a 1100 x 850 rectangle; the
    /// origin is always 0,0.
    /// </summary>
    public Rectangle Bounds
    {
        get
        {
            if (this.Landscape)
            {
                return new Rectangle(0, 0, this.PaperSize.Height, this.PaperSize.Width);
            }
            else
            {
                return new Rectangle(0, 0, this.PaperSize.Width, this.PaperSize.Height);
            }
        }
    }

    public bool Landscape
    {
        get
        {
            return this._landscape;
        }
        set
        {
            this._landscape = value;
        }
    }

    /// <summary>
    /// A null paper size, as after the parameterless constructor or a null assignment, is replaced
    /// by DefaultPaperSize and kept.
    /// </summary>
    public PaperSize PaperSize
    {
        get
        {
            if (this._paperSize == null)
            {
                this._paperSize = this.DefaultPaperSize;
            }
            return this._paperSize;
        }
        set
        {
            this._paperSize = value;
        }
    }

    /// <summary>
    /// A null value is replaced by a new Margins on first read, so callers can add the margin
    /// values without a null check.
    /// </summary>
    public Margins Margins
    {
        get
        {
            if (this._margins == null)
            {
                this._margins = new Margins();
            }
            return this._margins;
        }
        set
        {
            this._margins = value;
        }
    }

    #endregion

    #region method
    /// <summary>
    /// MemberwiseClone shares the PaperSize object, so only Margins is cloned; a handler can change
    /// the copy's margins or orientation without touching the original.
    /// </summary>
    public object Clone()
    {
        PdfPageSettings pageObject = (PdfPageSettings)this.MemberwiseClone();
        pageObject.Margins = (Margins)this.Margins.Clone();
        return pageObject;
    }

    public override string ToString()
    {
        return "[PdfPageSettings: Landscape=" + this.Landscape.ToString() + ", Margins=" + this.Margins + ", PaperSize=" + this.PaperSize + "]";
    }
    /// <summary>
    /// Converts millimetre dimensions into display units through PaintHelper and records the kind
    /// in RawKind so it can be read back later.
    /// </summary>
    private static PaperSize MakePaperSizeFromMillimeters(PaperKind kind, int width, int height)
    {
        int num = (int)PaintHelper.Convert(width, GraphicsUnit.Millimeter, GraphicsUnit.Display);
        int num2 = (int)PaintHelper.Convert(height, GraphicsUnit.Millimeter, GraphicsUnit.Display);
        PaperSize paperSize = new PaperSize(kind.ToString(), num, num2);
        paperSize.RawKind = (int)kind;
        return paperSize;
    }

    /// <summary>
    /// Virtual so derived settings can supply another fallback paper size for the PaperSize getter.
    /// </summary>
    protected virtual PaperSize DefaultPaperSize
    {
        get
        {
            return PdfPageSettings.MakePaperSizeInDisplayPixels(PaperKind.Letter, 850, 1100);
        }
    }
    private static PaperSize MakePaperSizeInDisplayPixels(PaperKind kind, int width, int height)
    {
        PaperSize paperSize = new PaperSize(kind.ToString(), width, height);
        paperSize.RawKind = (int)kind;
        return paperSize;
    }
    #endregion
}
