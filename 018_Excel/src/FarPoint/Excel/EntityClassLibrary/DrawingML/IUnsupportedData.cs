using System.Xml;

namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    /// <summary>
    /// Lets the host write into a sheet's drawing part the drawing data it kept from the file it read
    /// but does not itself support, so that it is not lost when the file is saved again.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IUnsupportedData
    {
        void WriteUnsupportedData(XmlWriter writer, int sheetIndex);
    }
}
