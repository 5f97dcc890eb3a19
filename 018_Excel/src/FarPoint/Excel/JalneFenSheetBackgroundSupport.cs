/*
 * Gets and sets a sheet's background image by sheet index; the getter also reports the image's
 * ImageFormat through an out parameter.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface JalneFenSheetBackgroundSupport
    {
        Image ExcelGetSheetBackground(short sheetIndex, out ImageFormat imageFormat);
        void ExcelSetSheetBackground(short sheetIndex, Image image);

    }
}
