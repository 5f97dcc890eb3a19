/*
 * Supplies the model specification for a build: the dependent variable, whether an
 * alternative-specific constant is included, and indexed variable specs. Callers read the specs
 * through ref parameters that the two GetVariableSpec overloads fill, along with their IDs and
 * labels.
 */
namespace BRASATEC.Analysis.Build.Mbc
{
    using BRASATEC.Data.Conjoint.Attributes.Abstractions;
    using System.Collections.Generic;

    public interface IBuildModelInfoProvider
    {
        int DependentVariable { get; }
        bool IncludeAlternativeSpecificConstant { get; }
        int NumVariableSpecs { get; }
        bool IsGroup(int idx);
        void GetVariableSpec(int idx, ref int independentVariable, ref AttributeCodingMethod codingMethod, ref int[] categories);
        void GetVariableSpec(int idx, ref string label, ref int[] independentVariables, ref AttributeCodingMethod codingMethod, ref int[] mapping);
        string GetVariableSpecID(int idx);
        IEnumerable<string> GetVariableSpecLabels(bool includeNonGroups = false);
    }
}
