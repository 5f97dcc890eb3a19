namespace FarPoint.Excel
{
    /// <summary>
    /// Which direction an error bar points (SerAuxErrBar record).
    /// </summary>
    public enum ErrBarType : byte
    {
        XPlus = 1,
        XMinus = 2,
        YPlus = 3,
        YMinus = 4,
    }
}
