using System;
using System.Drawing;
using FarPoint.Win.Spread.CellType.BarCode;

#region QR Code encoder

/*
 *	QR Code encoder control
 */
/// <summary>
/// Draws a QR Code symbol. The settings come from the QRCode bar type: the version (1 to 40 for
/// model 2; -1 picks the smallest that holds the data), the error correction level, the mask
/// pattern (Auto picks the one with the lowest penalty) and, with connection on, the structured
/// append: the data is split over as many symbols of the fixed version as it needs (at most 16)
/// and symbol number connectionNumber of them is drawn. The model decides the symbol layout
/// (see the model renderers). The quiet zone is four modules on each side.
/// </summary>
internal abstract class QRCodeRenderer : BarCodeRenderer
{
    public int version = -1;
    public QRCode.QRCodeErrorLevel errorLevel = QRCode.QRCodeErrorLevel.L;
    public QRCode.QRCodeMask mask = QRCode.QRCodeMask.Auto;
    public bool connection;
    public int connectionNumber;

    /// <summary>The symbol, [row, column], true for a dark module.</summary>
    protected bool[,] modules;

    private const int QuietModules = 4;

    protected override void Validate()
    {
        base.Validate();
        modules = Encode(dataBytes);
    }

    /// <summary>
    /// Builds the symbol of the data (the part of it this symbol carries when connected).
    /// </summary>
    protected abstract bool[,] Encode(byte[] data);

    protected override Size GetBaseSize()
    {
        int count = modules.GetLength(0);
        FitModules(count, QuietModules);
        return new Size(messageWidth + BarWidth + BarSpacing, (count + 2 * QuietModules) * extraSpace);
    }

    /// <summary>
    /// Draws the dark modules row by row, one bar per run of dark modules.
    /// </summary>
    protected override void OnAfterPaint()
    {
        int count = modules.GetLength(0);
        int top = QuietModules * extraSpace;
        for (int y = 0; y < count; y++)
        {
            int x = 0;
            while (x < count)
            {
                if (!modules[y, x])
                {
                    x++;
                    continue;
                }
                int start = x;
                while (x < count && modules[y, x])
                    x++;
                int left = BarWidth + start * ModuleWidth;
                FillBar(left, top + y * extraSpace, left + ApplyScale((x - start) * ModuleWidth), top + (y + 1) * extraSpace);
            }
        }
    }
}

#endregion
