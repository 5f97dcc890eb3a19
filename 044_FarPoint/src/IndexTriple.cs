/// <summary>
/// Mutable value type with three public int fields; it is copied on assignment.
/// </summary>
internal struct IndexTriple
{
    public int First;
    public int Second;
    public int Third;
}
