namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// Tabs of the bar code details dialog, in the order they are shown.
    /// </summary>
    internal enum DetailsTabControlSelectedIndex
    {
        /// <summary>The Code39 tab.</summary>
        BarCode = 0,
        DetailsTabCode49 = 1,
        DetailsTabITF = 2,
        DetailsTabPDF417 = 3,
        DetailsTabQRCode = 4,
        DetailsTabUPC = 5
    }
}
