/*
 * Deprecated and hidden from IntelliSense. Both methods take a row, a column, an alternating index
 * and a destination StyleInfo, and return a composite StyleInfo.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    [Obsolete("This interface has been deprecated.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISheetStyleModelTableSupport
    {
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        StyleInfo GetLowerCompositeStyleInfo(int row, int column, int altIndex, StyleInfo destInfo);
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        StyleInfo GetHigherCompositeStyleInfo(int row, int column, int altIndex, StyleInfo destInfo);
    }
}
