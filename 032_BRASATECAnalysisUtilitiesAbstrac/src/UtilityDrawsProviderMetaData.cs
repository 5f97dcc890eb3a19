/*
 * Adds a draw count to the inherited utility type and counts.
 */
namespace BRASATEC.Analysis.Utilities.Abstractions;

public class UtilityDrawsProviderMetaData : UtilityProviderMetaData
{
    public int DrawCount { get; set; }
}
