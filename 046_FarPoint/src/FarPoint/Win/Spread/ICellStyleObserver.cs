using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// An object that follows the changes of a cell style it uses.
    /// </summary>
    internal interface ICellStyleObserver
    {
        void OnCellStyleChanging(AppearanceStyleInfo sender);

        void OnCellStyleChanged(AppearanceStyleInfo sender);
    }
}
