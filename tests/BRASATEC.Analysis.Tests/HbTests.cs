/*
 * Runs MbcHb's Estimate on one respondent whose choices GeneratedChoices simulates from known
 * utilities. It checks the iteration count, the progress calls and the saved draws. Provider fixes
 * the run settings and returns that respondent, and Progress records what the estimator reports.
 * The second test calls Estimate twice on one MbcHb instance, with the log switched off between
 * the runs.
 */
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Analysis.LegacyHb;
using BRASATEC.Analysis.Mbc.Hb;
using BRASATEC.Analysis.Tests.Support;
using BRASATEC.Shared.OperationResult;
using Xunit;

namespace BRASATEC.Analysis.Tests
{
    public class HbTests
    {
        /// <summary>
        /// Returns the one wrapped respondent for any index. LOG has a setter so a test can turn
        /// the log file off between runs.
        /// </summary>
        private class Provider : IHBDataProvider
        {
            private readonly BuildRespondent _respondent;
            public Provider(BuildRespondent respondent) { _respondent = respondent; }
            public int BurnInIterations => 200;
            public int NumDrawsToSave => 20;
            public int SkipDraws => 5;
            public int SkipGraph => 10;
            public int SkipPrinting => 50;
            public int[][] Constraints => null;
            public int PriorDegreesOfFreedom => 5;
            public double PriorVariance => 2;
            public double TargetAcceptance => 0.3;
            public int RandomSeed => 17;
            public GraphData GraphData => GraphData.PopulationMean;
            public bool UseCovariates => false;
            public string[] Covariates => null;
            public bool ALP => false;
            public bool PRC => false;
            public bool LOG { get; set; } = true;
            public IEnumerable<string> VariableLabels => new[] { "Price", "Brand" };
            public int NumVariables => 2;
            public int[] VariableGroups => new[] { 1, 1 };
            public int NumRespondents => 1;
            public BuildRespondent GetRespondent(int idx) => _respondent;
        }

        private class Progress : IHBProgress
        {
            public bool Started { get; private set; }
            public OperationResultStatus? Result { get; private set; }
            public List<int> GraphedIterations { get; } = new List<int>();
            public string Statistics { get; private set; }
            public void Abort(string strReason) { }
            public void Start() => Started = true;
            public void SetGraphingSkipFactor(int iSkipFactor) { }
            public void SetStatusMessage(string strMsg, double dProgress) { }
            public void SetGraphXScale(int iXConvergence, int iTotalIters) { }
            public void SetGraphLegendText(string strLegend, string strHorzAxis, string strVertAxis) { }
            public void SetVariableLabels(string[] astrLabels) { }
            public void SetGraphStatistics(string strStats) => Statistics = strStats;
            public void SetGraphUtilities(int iIteration, double[] adGraphUtils, double[] adDisplayUtils) => GraphedIterations.Add(iIteration);
            public bool CheckForCancel() => false;
            public void Finished(OperationResultStatus result) => Result = result;
        }

        [Fact]
        public void HbRunsItsIterationsReportsProgressAndReturnsUtilities()
        {
            var truth = new[] { 2.0, -1.0 };
            var progress = new Progress();

            // The choices are simulated from utility 2 for Price and -1 for Brand.
            var result = new MbcHb(new Provider(GeneratedChoices.Respondent(truth, 300, 5))).Estimate(progress);

            Assert.Equal(OperationResultStatus.Success, result.Status);
            Assert.True(progress.Started);
            Assert.Equal(OperationResultStatus.Success, progress.Result);
            // 200 burn-in iterations plus 20 saved draws, 5 apart: 300 iterations, graphed every 10.
            Assert.Equal(30, progress.GraphedIterations.Count);
            // Statistics keeps only the text of the last SetGraphStatistics call.
            Assert.Contains("Total iterations                          300", progress.Statistics);

            var utilities = result.Model.Utilities;
            Assert.Equal(1, utilities.GetNumRespondents());
            // One respondent, with the NumDrawsToSave count of 20 draws kept.
            Assert.Equal(20, utilities.GetNumDraws());
            var mean = new double[2];
            for (int draw = 0; draw < 20; draw++)
            {
                double rlh = 0;
                var draws = new double[2];
                // GetDraw fills rlh and the draw's utilities through ref, here for respondent 0.
                utilities.GetDraw(0, draw, ref rlh, ref draws);
                Assert.InRange(rlh, 0.5, 1);
                // Each draw adds a twentieth, so after the loop mean holds the average of the 20
                // draws.
                mean[0] += draws[0] / 20;
                mean[1] += draws[1] / 20;
            }

            // Only the signs and rough size of the truth are checked: above 1 for 2 and below -0.3
            // for -1. The failure message prints both means.
            Assert.True(mean[0] > 1 && mean[1] < -0.3, string.Join(", ", mean));
            // LOG is true by default, so the run writes a log file, deleted here.
            Assert.True(System.IO.File.Exists(result.Model.LogFile));
            System.IO.File.Delete(result.Model.LogFile);
        }

        [Fact]
        public void HbRunsAgainOnTheSameInstanceWithTheLogSwitchedOff()
        {
            var provider = new Provider(GeneratedChoices.Respondent(new[] { 2.0, -1.0 }, 300, 5));
            var hb = new MbcHb(provider);
            System.IO.File.Delete(hb.Estimate(new Progress()).Model.LogFile);
            // After the first run's log is deleted, the second Estimate on the same instance must
            // succeed with logging off.
            provider.LOG = false;

            var result = hb.Estimate(new Progress());

            Assert.Equal(OperationResultStatus.Success, result.Status);
        }
    }
}
