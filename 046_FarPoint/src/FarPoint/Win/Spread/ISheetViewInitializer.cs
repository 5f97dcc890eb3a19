/*
 * Hidden from IntelliSense; implementers configure the SheetView passed to Initialize.
 */
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISheetViewInitializer
    {
        void Initialize(SheetView sheetView);
    }
}
