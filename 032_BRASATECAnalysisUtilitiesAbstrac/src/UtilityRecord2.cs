/*
 * Holds an identifier, fit, utilities array, segment value and weight value; every member may be
 * null.
 */
namespace BRASATEC.Analysis.Utilities.Abstractions;

public class UtilityRecord2
{
    public string? Id { get; set; }
    public double? Fit { get; set; }
    public double[]? Utilities { get; set; }
    public string? SegmentValue { get; set; }
    public double? WeightValue { get; set; }
}
