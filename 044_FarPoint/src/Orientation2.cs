/// <summary>
/// Auto is the zero default, followed by Left and Right.
/// </summary>
internal enum Orientation2
{
    Auto,
    Left,
    Right
}
