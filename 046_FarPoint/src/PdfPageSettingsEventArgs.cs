/// <summary>
/// Passed to PreparePage listeners before each page. Replacing Settings has no effect on the
/// exporter, which keeps its own reference; only changes made to the passed object are used.
/// </summary>
internal class PdfPageSettingsEventArgs : System.EventArgs
{
    #region fields
    private PdfPageSettings _pageSettings;

    #endregion


    #region constructors

    public PdfPageSettingsEventArgs(PdfPageSettings pageSettings)
    {
        this._pageSettings = pageSettings;
    }
    #endregion

    #region property

    public PdfPageSettings Settings
    {
        get { return this._pageSettings; }
        set { this._pageSettings = value; }
    }


    #endregion
}
