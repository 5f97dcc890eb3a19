/// <summary>
/// The product type of Windows as RtlGetVersion reports it (wProductType): Single a workstation,
/// Double a domain controller, Triple a server.
/// </summary>
internal enum OrdinalKind : byte
{
    Single = 1,
    Double = 2,
    Triple = 3,
}
