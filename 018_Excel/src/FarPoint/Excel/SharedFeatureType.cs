namespace FarPoint.Excel
{
    /// <summary>
    /// The kind of a shared feature (FeatHdr record).
    /// </summary>
    public enum SharedFeatureType : ushort
    {
        ISFPROTECTION = 2,
        ISFFEC2 = 3,
        ISFFACTOID = 4,
        ISFLIST = 5,
    }
}
