namespace GrapeCity.Spreadsheet
{
    /// <summary>Why a formula can't serve as a conditional format threshold (None when it can).</summary>
    public enum DataRestrictions
    {
        None = 0,
        RelativeReference = 1,
        External = 2,
        ReferenceOperatorsOrArrayConstants = 3,
        MultiReference = 4,
        InvalidReference = 5,
        InvalidDefinedName = 6,
    }
}
