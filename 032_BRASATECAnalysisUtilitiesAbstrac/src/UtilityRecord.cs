namespace BRASATEC.Analysis.Utilities.Abstractions;

/// <summary>
/// One respondent's utilities (or one draw of them), as read from a provider.
/// </summary>
public class UtilityRecord
{
    public string ID { get; set; }
    public double[] Utilities { get; set; }
}
