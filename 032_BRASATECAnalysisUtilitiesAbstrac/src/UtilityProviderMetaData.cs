/*
 * Holds a provider's utility type along with its utility and respondent counts.
 */
namespace BRASATEC.Analysis.Utilities.Abstractions;

public class UtilityProviderMetaData
{
    public UtilityType UtilityType { get; set; }
    public int UtilityCount { get; set; }
    public int RespondentCount { get; set; }
}
