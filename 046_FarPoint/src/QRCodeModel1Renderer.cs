using FarPoint.Win.Spread.CellType.BarCode;

/// <summary>
/// QR Code model 1 (the original symbology, versions 1 to 14, with extension patterns instead of
/// alignment patterns). Its layout and error correction tables are not part of this library, so a
/// model 1 symbol is refused with a parameter error instead of drawing a symbol a reader would
/// take for another one; model 2 is what the bar code settings default to.
/// </summary>
internal class QRCodeModel1Renderer : QRCodeRenderer
{
    protected override bool[,] Encode(byte[] data)
    {
        throw new BarCodeException(BarCodeException.EnumErrorCode.ParameterError);
    }
}
