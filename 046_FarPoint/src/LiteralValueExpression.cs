using FarPoint.CalcEngine;

/// <summary>
/// A value a formula control puts in place of a name: the value the QueryValue handlers gave for it.
/// </summary>
internal sealed class LiteralValueExpression : ConstantExpression
{
    private readonly object value;

    public LiteralValueExpression(object value)
    {
        this.value = value;
    }

    public override object Value
    {
        get { return this.value; }
    }
}
