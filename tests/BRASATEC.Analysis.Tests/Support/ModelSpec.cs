/*
 * A model-building description of Buy on whichever variables and codings a test passes in. Each
 * spec acts on category 0 only, no spec is a group, and the alternative-specific constant is
 * always on. The specs are identified as "spec0", "spec1" and so on, in the order they were given.
 */
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;

namespace BRASATEC.Analysis.Tests.Support
{
    /// <summary>
    /// A model of Buy on Price and Brand, each coded as the test asks and acting on Buy's first
    /// category ("yes"), with an alternative-specific constant.
    /// </summary>
    internal class ModelSpec : IBuildModelInfoProvider
    {
        /// <summary>
        /// Holds the params array as passed; its length is the spec count.
        /// </summary>
        private readonly (int Variable, AttributeCodingMethod Coding)[] _specs;

        public ModelSpec(params (int Variable, AttributeCodingMethod Coding)[] specs)
        {
            _specs = specs;
        }

        public int DependentVariable => ChoiceStudy.Buy;
        public bool IncludeAlternativeSpecificConstant => true;
        public int NumVariableSpecs => _specs.Length;
        public bool IsGroup(int idx) => false;

        public void GetVariableSpec(int idx, ref int independentVariable, ref AttributeCodingMethod codingMethod, ref int[] categories)
        {
            independentVariable = _specs[idx].Variable;
            codingMethod = _specs[idx].Coding;
            // A new one-element array on each call, so a caller changing it does not alter later
            // specs.
            categories = new[] { 0 };
        }

        public void GetVariableSpec(int idx, ref string label, ref int[] independentVariables, ref AttributeCodingMethod codingMethod, ref int[] mapping)
        {
        }

        public string GetVariableSpecID(int idx) => "spec" + idx;

        /// <summary>
        /// The labels are the spec IDs in index order.
        /// </summary>
        public IEnumerable<string> GetVariableSpecLabels(bool includeNonGroups = false) => Enumerable.Range(0, _specs.Length).Select(GetVariableSpecID);
    }
}
