/// <summary>
/// Vertical placement used inside the text layout. a is the unset value (the layout's own
/// default), b places at the near (top) edge, c at the far (bottom) edge and d in the middle.
/// </summary>
internal enum VerticalAlignment2
{
    a,
    b,
    c,
    d
}
