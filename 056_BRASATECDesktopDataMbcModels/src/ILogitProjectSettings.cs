/*
 * Declares a model's logit settings. Each of the three numeric settings is paired with a read-only
 * SettingDefaults of its type, while the respondent-weights flag has a single bool default.
 */
using BRASATEC.Desktop.Application.Abstractions;

namespace BRASATEC.Desktop.Data.Mbc.Models
{
    public interface ILogitProjectSettings 
    {
        double StepValue { get; set; }
        SettingDefaults<double> StepValueDefaults { get; }

        int MaxIterations { get; set; }
        SettingDefaults<int> MaxIterationsDefaults { get; }

        double ConvergenceLimit { get; set; }
        SettingDefaults<double> ConvergenceLimitDefaults { get; }

        bool UseRespondentWeights { get; set; }
        bool UseRespondentWeightsDefault { get; }
    }
}
