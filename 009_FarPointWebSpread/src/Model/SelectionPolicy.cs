/*
 * Selection modes a selection model allows: Single, Range or MultiRange.
 */
using System;

namespace FarPoint.Web.Spread.Model
{
    public enum SelectionPolicy
    {
        Single,
        Range,
        MultiRange
    }
}
