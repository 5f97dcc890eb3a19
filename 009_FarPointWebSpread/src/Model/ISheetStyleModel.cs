/*
 * Per-cell and alternating-row style storage. The Get methods take a destination StyleInfo and
 * return a StyleInfo, and GetCompositeInfo also takes an alternating-row index.
 */
namespace FarPoint.Web.Spread.Model
{
    public interface ISheetStyleModel
    {
        bool IsEmpty();

        StyleInfo GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo);
        StyleInfo GetDirectInfo(int row, int column, StyleInfo destInfo);
        StyleInfo GetDirectAltRowInfo(int index, StyleInfo destInfo);

        void SetDirectInfo(int row, int column, StyleInfo info);
        void SetDirectAltRowInfo(int index, StyleInfo info);

        int AltRowCount { get; set; }
        bool IsRowUsed(int row);
    }
}
