using System;
using System.Collections.Generic;
using System.ComponentModel;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Supplies VisualCue class with row visibility status that determines whether or not an UI representative object is displayed or hidden. 
    /// </summary>
    [Obsolete("This interface is not supported anymore."), EditorBrowsable(EditorBrowsableState.Never),
    Browsable(false)]
    public interface IFindRowsVisibleStateSupport
    {
        /// <summary>
        /// Gets a Boolean value indicating whether or not an specified UI representative object is displayed or hidden. 
        /// </summary>
        /// <param name="row">The index of the specified object to check visible states.</param>
        /// <returns>True if the specified object is visible; otherwise false. </returns>
        bool GetRowVisibleState(int row);
    }

    /// <summary>
    /// Receives the notification that the visible state of rows has changed.
    /// </summary>
    [Obsolete("This interface is not supported anymore."), EditorBrowsable(EditorBrowsableState.Never),
    Browsable(false)]
    public interface IReceiveRowsVisibleStateChangedNotificationSupport
    {
        /// <summary>
        /// Informs that the visible state of the specified row ranges has changed.
        /// </summary>
        /// <param name="findRowsVisibleStateSupport">The object that supplies the visible state of rows.</param>
        /// <param name="changingVisibleRangeIndex">The row ranges whose visible state has changed.</param>
        void InformRowsVisibleStateChanged(IFindRowsVisibleStateSupport findRowsVisibleStateSupport, List<LinearRange> changingVisibleRangeIndex);

        /// <summary>
        /// Occurs when the visible states of rows are requested.
        /// </summary>
        event RequestRowVisibleStatesEventHandler RequestRowVisibleStates;
    }
}
