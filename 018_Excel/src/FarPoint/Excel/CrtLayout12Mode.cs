namespace FarPoint.Excel
{
    /// <summary>
    /// How a chart element's layout value is read (CrtLayout12 record).
    /// </summary>
    public enum CrtLayout12Mode : short
    {
        L12MAUTO = 0,
        L12MFACTOR = 1,
        L12MEDGE = 2,
    }
}
