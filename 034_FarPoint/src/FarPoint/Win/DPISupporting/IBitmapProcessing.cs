namespace FarPoint.Win.DPISupporting
{
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// Support for the bitmap processing with DPI mode. 
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IBitmapProcessing
    {
        /// <summary>
        /// return bitmap image fo DPIsupport.
        /// </summary>
        /// <param name="bitmap">Original bitmap image.</param>
        /// <returns>Result bitmap image</returns>
        Bitmap Process(Bitmap bitmap);
    }
}
