namespace FarPoint.Excel
{
    /// <summary>
    /// What an Office drawing anchor is relative to.
    /// </summary>
    public enum ClientAnchorType
    {
        Sheet = 0,
        Chart = 1,
        HFPicture = 2,
    }
}
