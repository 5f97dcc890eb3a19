/*
 * Describes the design's variables through labels, a count and an integer group array.
 */
namespace BRASATEC.Analysis.Hb.Abstractions
{
    using System.Collections.Generic;

    public interface IDesignInfo
    {
        IList<string> VariableLabels {get;}
        int VariableCount { get; }
        int[] VariableGroups { get; }
    }
}
