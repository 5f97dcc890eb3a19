/// <summary>
/// Passes the cloned settings for the next page to PreparePage handlers before that page is sized.
/// </summary>
internal class PdfPageSettingsEventArgs : System.EventArgs
{
    #region fields
    private FarPoint.PDF.PdfPageSettings _pageSettings;

    #endregion


    #region constructors

    public PdfPageSettingsEventArgs(FarPoint.PDF.PdfPageSettings pageSettings)
    {
        this._pageSettings = pageSettings;
    }
    #endregion

    #region property

    public FarPoint.PDF.PdfPageSettings Settings
    {
        get { return this._pageSettings; }
        // Assigning a new object here has no effect, since PrintToMemory keeps its own reference
        // to the clone.
        set { this._pageSettings = value; }
    }


    #endregion
}
