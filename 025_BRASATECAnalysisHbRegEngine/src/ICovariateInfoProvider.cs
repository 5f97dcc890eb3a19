/*
 * Exposes covariate variable info, a flag for whether covariate data is available, and an event
 * raised when that data changes.
 */
using System;
using System.Collections.Generic;

using BRASATEC.Desktop.Data.AlphaMatrixInfo;

namespace BRASATEC.Analysis.HbReg.Engine
{
    public interface ICovariateInfoProvider
    {
        Boolean IsCovariateDataAvailable { get; }

        IEnumerable<CovariateVariableInfo> Covariates { get; }

        event EventHandler CovariateDataChanged;
    }
}
