// Stand-in for the utility calibration COM library's calibrator class. It fits, by least squares,
// the log odds of each calibration concept's normalized response (0..1) to the concept's utility
// sum: logit(response) = offset + scale * sum. dFit receives the correlation between the sums and
// the log odds (the caller squares it into an R-squared).
using System;

namespace CoUtilCalibrateLib
{
    public class UtilCalibrateClass : IUtilCalibrate
    {
        /// <summary>
        /// Responses are kept inside [0.01, 0.99] so that a rating at either end of the scale still
        /// has finite log odds.
        /// </summary>
        private const double dResponseLimit = 0.01;

        public void Calibrate(ref double[] adUtilitySums, ref double[] adResponses, ref double dOffset, ref double dScale, ref double dFit)
        {
            int n = adUtilitySums.Length;
            if (n < 2 || adResponses.Length != n) throw new ArgumentException("Calibration needs at least two concepts with one response each.");

            double[] adLogits = new double[n];
            for (int i = 0; i < n; i++)
            {
                double p = Math.Min(1 - dResponseLimit, Math.Max(dResponseLimit, adResponses[i]));
                adLogits[i] = Math.Log(p / (1 - p));
            }

            double dMeanX = 0, dMeanY = 0;
            for (int i = 0; i < n; i++) { dMeanX += adUtilitySums[i]; dMeanY += adLogits[i]; }
            dMeanX /= n;
            dMeanY /= n;

            double dSxx = 0, dSyy = 0, dSxy = 0;
            for (int i = 0; i < n; i++)
            {
                double dx = adUtilitySums[i] - dMeanX, dy = adLogits[i] - dMeanY;
                dSxx += dx * dx;
                dSyy += dy * dy;
                dSxy += dx * dy;
            }

            // Equal utility sums leave the slope undetermined: the scale stays 1 and only the
            // offset moves the sums onto the mean log odds.
            dScale = dSxx > 0 ? dSxy / dSxx : 1.0;
            dOffset = dMeanY - dScale * dMeanX;
            dFit = (dSxx > 0 && dSyy > 0) ? dSxy / Math.Sqrt(dSxx * dSyy) : 0.0;
        }
    }
}
