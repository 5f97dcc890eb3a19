/// <summary>
/// Twenty numbered kinds, Kind0 through Kind19, with values 0 through 19.
/// </summary>
internal enum ItemKind
{
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    Kind4,
    Kind5,
    Kind6,
    Kind7,
    Kind8,
    Kind9,
    Kind10,
    Kind11,
    Kind12,
    Kind13,
    Kind14,
    Kind15,
    Kind16,
    Kind17,
    Kind18,
    Kind19
}
