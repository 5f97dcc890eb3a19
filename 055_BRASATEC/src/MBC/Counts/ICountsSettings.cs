/*
 * Declares three adjustable counts settings: a relationship threshold, a non-linearity threshold
 * and a count of top combinations. Each is paired with a read-only SettingDefaults property of the
 * same type.
 */
using BRASATEC.Application;

namespace BRASATEC.MBC.Counts
{
    public interface ICountsSettings
    {
        double RelationshipPThreshold { get; set; }
        SettingDefaults<double> RelationshipPThresholdDefaults { get; }

        double NonLinearityPThreshold { get; set; }
        SettingDefaults<double> NonLinearityPThresholdDefaults { get; }

        int TopCombinationsToDisplay { get; set; }
        SettingDefaults<int> TopCombinationsToDisplayDefaults { get; }
    }
}
