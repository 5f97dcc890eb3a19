/*
 * Carries the figures of a build size estimate: total bytes, variable count and number of
 * respondents built.
 */
namespace BRASATEC.Analysis.Build.Mbc
{
    using System.Diagnostics.CodeAnalysis;

    [ExcludeFromCodeCoverage]
    public class EstimateBuildSizeResult
    {
        public long BuildSize { get; set; }
        public int VariableCount { get; set; }
        public int BuiltRespondentCount { get; set; }
    }
}
