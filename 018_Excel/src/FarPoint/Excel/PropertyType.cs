namespace FarPoint.Excel
{
    /// <summary>The variant types of the values of an OLE property set that are written.</summary>
    internal enum PropertyType : uint
    {
        Int2 = 2,
        Int4 = 3,
        Bool = 11,
        Lpstr = 30,
        Lpwstr = 31,
        FileTime = 64,
    }
}
