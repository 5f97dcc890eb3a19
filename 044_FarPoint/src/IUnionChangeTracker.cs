/// <summary>
/// Contract exposing a read-only UnionedChangeCellRange flag.
/// </summary>
internal interface IChangeRangeInfo
{
    bool UnionedChangeCellRange { get; }
}
