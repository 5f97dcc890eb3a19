/// <summary>
/// Two axes: Horizontal as the zero default, and Vertical as one.
/// </summary>
internal enum ScrollDirection
{
    Horizontal,
    Vertical
}
