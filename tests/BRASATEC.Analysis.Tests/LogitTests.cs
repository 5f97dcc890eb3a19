/*
 * Fits the aggregate logit through Logit. Logit is built on an ILogitDataProvider, Estimate runs
 * it against an ILogitProgress, and GetPostEstimationData then returns utilities, efficiency,
 * report and warnings. The first test recovers known utilities from simulated choices. The second
 * builds two weighted respondents by hand and reads the null-model log-likelihood from the report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Analysis.Mbc.Logit;
using BRASATEC.Analysis.Tests.Support;
using Xunit;

namespace BRASATEC.Analysis.Tests
{
    public class LogitTests
    {
        private class Provider : ILogitDataProvider
        {
            private readonly BuildRespondent[] _respondents;
            /// <summary>
            /// One respondent, with respondent weights switched off.
            /// </summary>
            public Provider(BuildRespondent respondent) : this(false, respondent) { }
            public Provider(bool useRespondentWeights, params BuildRespondent[] respondents)
            {
                UseRespondentWeights = useRespondentWeights;
                _respondents = respondents;
            }
            public double StepValue => 1;
            public int MaxIterations => 100;
            public double ConvergenceLimit => 1e-7;
            public bool UseRespondentWeights { get; }
            public int[][] Constraints => null;
            public string BuildReport => "";
            public IEnumerable<string> VariableLabels => new[] { "Price", "Brand" };
            public int NumVariables => 2;
            public int[] VariableGroups => new[] { 1, 1 };
            public int NumRespondents => _respondents.Length;
            public BuildRespondent GetRespondent(int idx) => _respondents[idx];
        }

        /// <summary>
        /// Keeps every progress message, the completion flag and the final report the estimator
        /// passes.
        /// </summary>
        private class Progress : ILogitProgress
        {
            public List<string> Messages { get; } = new List<string>();
            public bool? Completed { get; private set; }
            public string Report { get; private set; }
            public void Abort(string strReason) { }
            public void ShowProgress() { }
            public void AddMessage(string strText, double dProgress) => Messages.Add(strText);
            public bool CheckForCancel() => false;
            public void SetFinalReport(bool bCompleted, string strReport) { Completed = bCompleted; Report = strReport; }
        }

        [Fact]
        public void AggregateLogitRecoversTheUtilitiesTheChoicesWereDrawnFrom()
        {
            var truth = new[] { 1.5, -1.0 };
            var logit = new Logit(new Provider(GeneratedChoices.Respondent(truth, 4000, 11)));
            var progress = new Progress();

            // Estimate returns true once the fit completes.
            Assert.True(logit.Estimate(progress));

            logit.GetPostEstimationData(out double[] utilities, out double efficiency, out string report, out string warnings);
            Assert.True(progress.Completed);
            Assert.Contains(progress.Messages, m => m.StartsWith("Converged in"));
            Assert.Equal("", warnings);
            // Each estimated utility must lie within 0.2 of the value the choices were drawn from.
            Assert.Equal(truth[0], utilities[0], 0.2);
            Assert.Equal(truth[1], utilities[1], 0.2);
            Assert.Contains("Percent Certainty", report);
        }

        [Fact]
        public void NullLogLikelihoodIsWeightedLikeTheModelLogLikelihood()
        {
            // Weight 3 with two tasks of 2 alternatives, weight 1 with two tasks of 4: the average
            // weight is 2, so the null model gives -(3 * 2 ln 2 + 1 * 2 ln 4) / 2 = -5 ln 2.
            var pairs = new BuildRespondent
            {
                ID = "r1",
                Weight = 3,
                Tasks = new[]
                {
                    new BuildRespondent.Task { X = new[] { new[] { 1.0, 0.0 }, new[] { 0.0, 1.0 } }, Y = new[] { 1.0, 0.0 } },
                    new BuildRespondent.Task { X = new[] { new[] { 0.5, 1.0 }, new[] { 1.0, 0.0 } }, Y = new[] { 0.0, 1.0 } },
                },
            };
            // Each of these tasks has four alternatives, so the null model gives each choice
            // probability 1/4, or ln 4 per task.
            var quads = new BuildRespondent
            {
                ID = "r2",
                Weight = 1,
                Tasks = new[]
                {
                    new BuildRespondent.Task { X = new[] { new[] { 1.0, 0.0 }, new[] { 0.0, 1.0 }, new[] { 0.5, 0.5 }, new[] { 0.0, 0.0 } }, Y = new[] { 0.0, 0.0, 1.0, 0.0 } },
                    new BuildRespondent.Task { X = new[] { new[] { 0.0, 1.0 }, new[] { 1.0, 1.0 }, new[] { 0.5, 0.0 }, new[] { 0.0, 0.0 } }, Y = new[] { 1.0, 0.0, 0.0, 0.0 } },
                },
            };
            // Weights are switched on, so the respondents' Weight values 3 and 1 are used.
            var logit = new Logit(new Provider(true, pairs, quads));

            // The result is not checked, only the null-model line of the report.
            logit.Estimate(new Progress());

            logit.GetPostEstimationData(out double[] utilities, out double efficiency, out string report, out string warnings);
            // Captures the number that follows the label in the report.
            Match nullLine = Regex.Match(report, @"Log-likelihood for null model =\s+(\S+)");
            Assert.True(nullLine.Success, report);
            // -5 ln 2 ≈ -3.4657, matched to four decimals.
            Assert.Equal(-5 * Math.Log(2), double.Parse(nullLine.Groups[1].Value, CultureInfo.CurrentCulture), 4);
        }
    }
}
