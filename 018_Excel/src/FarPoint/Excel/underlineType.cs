namespace FarPoint.Excel
{
    /// <summary>The underline codes of a BIFF8 FONT record.</summary>
    internal enum underlineType : byte
    {
        none = 0x00,
        underlineSingle = 0x01,
        underlineDouble = 0x02,
        underlineSingleAccounting = 0x21,
        underlineDoubleAccounting = 0x22,
    }
}
