/// <summary>
/// Unbounded is int.MaxValue; the other members equal their counts, 0 through 6.
/// </summary>
internal enum SpanKind
{
    Unbounded = 0x7fffffff,
    Zero = 0,
    One = 1,
    Two = 2,
    Three = 3,
    Four = 4,
    Five = 5,
    Six = 6
}
