/*
 * Exposes the three counts settings as read-write values, each paired with a read-only defaults
 * object of the same numeric type.
 */
using BRASATEC.Desktop.Application.Abstractions;

namespace BRASATEC.Desktop.Data.Mbc.Counts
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
