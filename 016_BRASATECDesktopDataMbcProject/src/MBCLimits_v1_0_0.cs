/*
 * Holds fixed caps for project contents as constants: variables, tasks, covariates and two
 * respondent counts, read through the type name.
 */
namespace BRASATEC.Desktop.Data.Mbc.Project
{
    /// <summary>
    /// Limits for MBC projects
    /// </summary>
    public abstract class MBCLimits_v1_0_0
    {
        public const int MaxVariables = 1000;
        public const int MaxTasks = 1000;
        public const int MaxCovariates = 1000;
        public const int MaxLabRespondents = 250;
        public const int MaxDemoRespondents = 50;
    }
}
