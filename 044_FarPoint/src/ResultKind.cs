/// <summary>
/// Three outcomes: None as the zero default, then Partial and Full.
/// </summary>
internal enum ResultKind
{
    None,
    Partial,
    Full
}
