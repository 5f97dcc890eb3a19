/*
 * Supplies model inputs on top of ISettings: the variable count, labels and groups, whether
 * covariates are used along with their count and labels, and the respondent count with per-index
 * access to each respondent and its ID.
 */
using System;
using System.Collections.Generic;

using BRASATEC.Analysis.Build.HbReg;
using BRASATEC.Desktop.Data.PriorCovarianceMatrixInfo;

namespace BRASATEC.Analysis.HbReg.Engine
{
    public interface IDataProvider : ISettings
    {
        Int32 VariableCount { get; }

        IEnumerable<String> VariableLabels { get; }

        IEnumerable<Int32> VariableGroups { get; }

        Boolean UseCovariates { get; }

        Int32 CovariateCount { get; }

        IEnumerable<String> CovariateLabels { get; }

        Int32 RespondentCount { get; }

        BuildRespondent GetRespondent(Int32 idx);

        String GetRespondentID(Int32 idx);
    }
}
