using System;
using System.Collections.Generic;

using BRASATEC.Desktop.Data.AlphaMatrixInfo;

namespace BRASATEC.Analysis.Mbc.Hb
{
    /// <summary>
    /// Exposes the covariates a project offers an HB model (its demographic variables) and raises
    /// CovariateDataChanged when they change, so listeners can reread Covariates.
    /// </summary>
    public interface ICovariateInfoProvider
    {
        Boolean IsCovariateDataAvailable { get; }

        IEnumerable<CovariateVariableInfo> Covariates { get; }

        event EventHandler CovariateDataChanged;
    }
}
