namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// The layouts a study's choice data can come in: a legacy .cho file, one CSV file, or a
    /// design CSV with a separate response CSV.
    /// </summary>
    public enum CBCDataFileTypes
    {
        LegacyCho,
        SingleCSV,
        DualCSV
    }
}
