namespace BRASATEC.Analysis.Build.Abstractions
{
    /// <summary>
    /// Supplies the built design records that an individual-level estimation reads.
    /// </summary>
    public interface IRecordDataProvider
    {
    }
}
