/// <summary>
/// Chooses which marker values SectorTable.Allocate writes into the entries it appends.
/// </summary>
internal enum AllocationType : byte
{
    Chain,
    Difat,
    MiniChain,
    Fat
}
