/// <summary>
/// Names the four rectangle corners, with TopLeft as the zero default.
/// </summary>
internal enum Corner2
{
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}
