namespace BRASATEC.Analysis.Abstractions
{
    /// <summary>
    /// Names the variable whose values weight the records.
    /// </summary>
    public class WeightVariable
    {
    }
}
