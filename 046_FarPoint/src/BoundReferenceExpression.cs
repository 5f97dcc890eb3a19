using FarPoint.CalcEngine;

/// <summary>
/// A name of a formula control bound to another control of the form: evaluating it reads the target.
/// </summary>
internal sealed class BoundReferenceExpression : Expression
{
    public BoundReferenceExpression(IResettable target)
    {
        this.Target = target;
    }

    public IResettable Target { get; private set; }
}
