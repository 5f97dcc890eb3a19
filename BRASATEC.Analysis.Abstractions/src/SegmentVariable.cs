namespace BRASATEC.Analysis.Abstractions
{
    /// <summary>
    /// Names the variable whose values split the records into segments.
    /// </summary>
    public class SegmentVariable
    {
    }
}
