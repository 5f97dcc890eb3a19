/*
 * A scale with no data: Values and Indexes read null, IsStacked reads false, and all three setters
 * discard their input.
 */
using System.Collections.Generic;

internal class EmptyChartData : AxisScale
{
    public override List<double> Values
    {
        get
        {
            return null;
        }
        // Assignments are dropped, so callers still read null afterwards.
        set
        {
        }
    }

    public override List<int> Indexes
    {
        get
        {
            return null;
        }
        set
        {
        }
    }

    public override bool IsStacked
    {
        get
        {
            return false;
        }
        set
        {
        }
    }
}
