/*
 * Runs an estimate on a new engine, returns that engine through utilities, and forwards the rest,
 * including the ref output strings.
 */
using BRASATEC.MBC.Build;
using BRASATEC.Analysis.HB;

namespace BRASATEC.MBC.HB {
    /// <summary>
    /// BRASATEC HB pass-through interface to BRASATEC HB Analysis DLL
    /// </summary>
    public class MBCHB
    {
        public static EstimationResult Estimate(IHBDataProvider provider, IHBProgress progress, ref IHBUtilities utilities, ref string strResults, ref string strAlpFile, ref string strPrcFile, ref string strLogFile) {
            MBCHBEngineImpl engine = new MBCHBEngineImpl();
            // Set before estimating, so utilities refers to the engine even if Estimate throws.
            utilities = engine;
            return engine.Estimate(provider, progress, ref strResults, ref strAlpFile, ref strPrcFile, ref strLogFile);
        }
    }
}
