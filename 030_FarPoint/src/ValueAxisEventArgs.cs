/*
 * Event data carrying one value axis, passed to ItemInternalChanged handlers before the collection
 * adds it.
 */
using System;

internal class ValueAxisEventArgs : EventArgs
{
    private FarPoint.Win.Chart.ValueAxis _axis;
    public FarPoint.Win.Chart.ValueAxis Axis => this._axis;
    public ValueAxisEventArgs(FarPoint.Win.Chart.ValueAxis axis)
    {
        this._axis = axis;
    }
}
