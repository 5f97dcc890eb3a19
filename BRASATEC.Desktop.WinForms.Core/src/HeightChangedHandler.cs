namespace BRASATEC.Desktop.WinForms.Core
{
    /// <summary>
    /// Tells that a control grew (positive) or shrank (negative) by a number of pixels.
    /// </summary>
    public delegate void HeightChangedHandler(object sender, int iNumPixels);
}
