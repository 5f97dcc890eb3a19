/// <summary>
/// Four steps numbered 0 to 3: Start, Middle, Late and End.
/// </summary>
internal enum Phase
{
    Start,
    Middle,
    Late,
    End
}
