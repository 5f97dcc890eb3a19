/*
 * Supplies Logit with its estimation settings, each respondent's design data fetched by index,
 * variable labels and group sizes, and an opening report text.
 */
using System.Collections.Generic;

using BRASATEC.Analysis.Build.Mbc;

namespace BRASATEC.Analysis.Mbc.Logit
{
    public interface ILogitDataProvider : ILogitSettings
    {
        string BuildReport { get; }
        IEnumerable<string> VariableLabels { get; }
        int NumVariables { get; }
        int[] VariableGroups { get; }
        int NumRespondents { get;}

        BuildRespondent GetRespondent(int idx);
    }
}
