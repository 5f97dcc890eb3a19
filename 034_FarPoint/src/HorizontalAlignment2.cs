/// <summary>
/// Horizontal placement used inside the text layout. a is the unset value (the layout's own
/// default), b places at the near (left) edge, c at the far (right) edge and d in the middle.
/// </summary>
internal enum HorizontalAlignment2
{
    a,
    b,
    c,
    d
}
