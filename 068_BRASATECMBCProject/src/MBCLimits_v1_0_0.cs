/*
 * Fixed upper limits for version 1.0.0 projects, held as compile-time constants on an abstract
 * class.
 */
namespace BRASATEC.MBC.Project
{
    /// <summary>
    /// v1.0.0 Constants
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
