namespace FarPoint.Excel
{
    /// <summary>
    /// How drawing objects are shown (HideObj record).
    /// </summary>
    public enum HideObjEnum : short
    {
        ShowAll = 0,
        ShowPlaceholders = 1,
        HideAll = 2,
    }
}
