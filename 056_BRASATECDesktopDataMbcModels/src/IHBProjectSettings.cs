/*
 * Declares the HB project settings a model exposes. There are nine int or double settings, and
 * each is a read-write property paired with a read-only SettingDefaults of the same type. Alpha
 * matrix information is also exposed, read-only.
 */
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Data.AlphaMatrixInfo;

namespace BRASATEC.Desktop.Data.Mbc.Models
{
    public interface IHBProjectSettings 
    {
        /// <summary>
        /// The only member here with no setter and no paired defaults.
        /// </summary>
        IAlphaMatrixInfo AlphaMatrixInfo { get; }

        int BurnInIterations { get; set; }
        SettingDefaults<int> BurnInIterationsDefaults { get; }

        int SavedDraws { get; set; }
        SettingDefaults<int> SavedDrawsDefaults { get; }

        int SkipDraws { get; set;}
        SettingDefaults<int> SkipDrawsDefaults { get; }

        int SkipGraph { get; set; }
        SettingDefaults<int> SkipGraphDefaults { get; }

        int SkipLog { get; set; }
        SettingDefaults<int> SkipLogDefaults { get; }

        int PriorDegreesOfFreedom { get; set; }
        SettingDefaults<int> PriorDegreesOfFreedomDefaults { get; }

        /// <summary>
        /// One of only two double-valued settings, with TargetAcceptance; the rest are ints with
        /// int defaults.
        /// </summary>
        double PriorVariance { get; set; }
        SettingDefaults<double> PriorVarianceDefaults { get; }

        double TargetAcceptance { get; set; }
        SettingDefaults<double> TargetAcceptanceDefaults { get; }

        int RandomSeed { get; set; }
        SettingDefaults<int> RandomSeedDefaults { get; }
    }
}
