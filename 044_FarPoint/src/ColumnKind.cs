/// <summary>
/// Eight numbered kinds with values 0 through 7, so Kind0 is the default.
/// </summary>
internal enum ColumnKind
{
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    Kind4,
    Kind5,
    Kind6,
    Kind7
}
