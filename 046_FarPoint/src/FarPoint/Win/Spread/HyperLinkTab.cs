namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The page of the insert hyperlink dialog shown last (kept by the control, saved with it).
    /// </summary>
    public enum HyperLinkTab
    {
        /// <summary>Link to an existing file or web page.</summary>
        FileOrWebPage = 0,
        /// <summary>Link to a place in this workbook.</summary>
        PlaceInThisDocument = 1,
        /// <summary>Link to an e-mail address.</summary>
        EmailAddress = 2
    }
}
