/*
 * Subtotal function info whose maximum argument count is raised to int.MaxValue.
 */
using FarPoint.CalcEngine;

internal class UnboundedSubtotalFunction : SubtotalFunctionInfo
{
    public override int MaxArgs
    {
        get
        {
            return int.MaxValue;
        }
    }
    public UnboundedSubtotalFunction()
    {
    }
}
