namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>
    /// Kinds of bar code, in the order the type list shows them. The settings text stores the number.
    /// </summary>
    public enum BarType
    {
        Code39 = 0,
        Code49 = 1,
        Code93 = 2,
        Code128 = 3,
        JAN8 = 4,
        JAN13 = 5,
        EAN128 = 6,
        ITF = 7,
        PostNet = 8,
        UPC = 9,
        NW7 = 10,
        JapanesePostal = 11,
        PDF417 = 12,
        QRCode = 13
    }
}
