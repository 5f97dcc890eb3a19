/*
 * Read-only run settings: burn-in and saved-draw counts with skip intervals, constant and
 * constraint options, prior degrees of freedom and variance, target acceptance, random seed, graph
 * data, the prior covariance source, and a set of Boolean flags.
 */
using System;

using BRASATEC.Analysis.LegacyHb;
using BRASATEC.Desktop.Data.PriorCovarianceMatrixInfo;

namespace BRASATEC.Analysis.HbReg.Engine
{
    public interface ISettings
    {
        #region Properties.

        Int32 BurnInIterations { get; }

        Int32 SavedDrawCount { get; }

        Boolean SaveRandomDraws { get; }

        Int32 SkipDraws { get; }

        Int32 SkipGraph { get; }

        Int32 SkipPrinting { get; }

        Boolean IncludeConstant { get; }

        /// <summary>
        /// Jagged array, so each constraint row may have its own length.
        /// </summary>
        Int32[][] Constraints { get; }

        Int32 PriorDegreesOfFreedom { get; }

        Double PriorVariance { get; }

        Double TargetAcceptance { get; }

        Int32 RandomSeed { get; }

        GraphData GraphData { get; }

        //Do we use the res.var matrix or do we compute our own off our center and variance inputs
        Boolean CustomPriorCovarianceMatrix { get; }

        IPriorCovarianceMatrixInfo PriorCovarianceMatrixInfo { get; }

        Boolean CSV { get; }

        Boolean DRA { get; }

        Boolean STD { get; }

        Boolean PRC { get; }

        Boolean ALP { get; }

        Boolean COV { get; }

        Boolean LOG { get; }

        #endregion Properties.
    }
}
