// Stand-in for the utility calibration COM library's calibrator interface; see UtilCalibrateClass.
namespace CoUtilCalibrateLib
{
    public interface IUtilCalibrate
    {
        void Calibrate(ref double[] adUtilitySums, ref double[] adResponses, ref double dOffset, ref double dScale, ref double dFit);
    }
}
