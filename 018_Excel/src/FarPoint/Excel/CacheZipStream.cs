namespace FarPoint.Excel
{
    /// <summary>
    /// The copy of an opened package that a cached zip file reads its entries from; kept in
    /// blocks, as a package can be large.
    /// </summary>
    internal class CacheZipStream : BiffMemoryStream
    {
    }
}
