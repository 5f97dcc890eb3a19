namespace GrapeCity.Drawing.Effects
{
    /// <summary>PresetShadow values as the callers name them.</summary>
    public enum PresetShadow
    {
        PerspectiveLowerLeft = 0,
        PerspectiveLowerRight = 1,
        PerspectiveUpperLeft = 2,
        Shadow1 = 3,
        Shadow10 = 4,
        Shadow12 = 5,
        Shadow13 = 6,
        Shadow14 = 7,
        Shadow17 = 8,
        Shadow18 = 9,
        Shadow19 = 10,
        Shadow2 = 11,
        Shadow20 = 12,
        Shadow3 = 13,
        Shadow6 = 14,
        Shadow7 = 15,
        Shadow5 = 16,
    }
}
