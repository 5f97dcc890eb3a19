/*
 * Exercises the HB regression path from both ends: BuildExport writing a respondent's coded design
 * to CSV, and HBRegEngineImpl estimating betas from an IDataProvider. Model picks the variables
 * and their coding for the export. Provider builds one respondent's ratings from known
 * coefficients with seeded randomness, and Progress counts graph updates and keeps the final
 * status. The estimation tests read the CSV, COV and LOG files whose paths Estimate returns in its
 * dictionary, then delete them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRASATEC.Analysis.Build.HbReg;
using BRASATEC.Analysis.HbReg.Engine;
using BRASATEC.Analysis.LegacyHb;
using BRASATEC.Analysis.Tests.Support;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Desktop.Data.PriorCovarianceMatrixInfo;
using BRASATEC.Desktop.Licensing.LicenseManager;
using BRASATEC.Shared.OperationResult;
using Xunit;

namespace BRASATEC.Analysis.Tests
{
    public class HbRegTests
    {
        /// <summary>
        /// Dependent variable 2 and two specs: index 0 (Size) as part-worths and index 1 (Age)
        /// linearly, plus a constant. Each spec's ID is "spec" followed by its index.
        /// </summary>
        private class Model : IBuildModelInfoProvider
        {
            public int DependentVariable => 2;
            public int VariableSpecCount => 2;
            public void GetVariableSpec(int idx, ref int independentVariable, ref AttributeCodingMethod codingMethod)
            {
                independentVariable = idx;
                codingMethod = idx == 0 ? AttributeCodingMethod.PartWorth : AttributeCodingMethod.Linear;
            }
            public string GetVariableSpecID(int idx) => "spec" + idx;
            public bool IncludeConstant => true;
        }

        [Fact]
        public void DesignOfTheFirstRespondentIsExported()
        {
            // The same RegressionData serves both as the data and as the variables.
            var data = new RegressionData();
            // A temporary file, removed in the finally block even when an assertion fails.
            string file = Path.GetTempFileName();
            try
            {
                BuildExport.Export(new LicenseManager(), file, data, new NoDemographics(), null, null, data, new Model(), new TestSettings());

                // Only r1 (the licence limit); Size is coded as part-worths, Age linearly.
                var lines = File.ReadAllLines(file);
                // One row per task. Task 1 has Size level 1, the reference, so both Size columns
                // are 0, with Age -0.5 and rating 5. Task 2 has Size level 3 (Size_3 = 1), Age 0.5
                // and rating 9.
                Assert.Equal(new[]
                {
                    "Respondent,Task,Constant,Size_2 [Part-Worth],Size_3 [Part-Worth],Age [Linear],Response",
                    "r1,1,1,0,0,-0.5,5",
                    "r1,2,1,0,1,0.5,9",
                }, lines);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void PartWorthCodesSizesWhoseValuesAreUnset()
        {
            var data = new RegressionData();
            // Zeroes Size's three category values. The task 2 row checked below is unchanged,
            // since part-worth columns follow the level and not its value.
            data.Values[0] = new double[3];
            string file = Path.GetTempFileName();
            try
            {
                BuildExport.Export(new LicenseManager(), file, data, new NoDemographics(), null, null, data, new Model(), new TestSettings());

                // r1, task 2 has Size = 3.
                Assert.Equal("r1,2,1,0,1,0.5,9", File.ReadAllLines(file)[2]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The caller's data: one respondent (all the licence lets a build read) with 60 rated
        /// profiles, rating = 1 + 2 * x1 - 1 * x2 + small noise.
        /// </summary>
        private class Provider : IDataProvider
        {
            private readonly BuildRespondent _respondent;

            /// <summary>
            /// Seed 3 makes the 60 profiles and their noise the same on every run.
            /// </summary>
            public Provider()
            {
                var random = new Random(3);
                // Each row is 1 for the constant, then two predictors drawn uniformly from [-1,
                // 1).
                var x = Enumerable.Range(0, 60).Select(i => new[] { 1.0, random.NextDouble() * 2 - 1, random.NextDouble() * 2 - 1 }).ToArray();
                _respondent = new BuildRespondent
                {
                    ID = "r1",
                    X = x,
                    Y = x.Select(r => 1 + 2 * r[1] - r[2] + (random.NextDouble() - 0.5) * 0.2).ToArray(),
                };
            }

            /// <summary>
            /// 300 burn-in iterations plus 20 saved draws taken 5 apart give the 400 total
            /// iterations checked below. Graphing every 10 gives 40 graph calls.
            /// </summary>
            public int BurnInIterations => 300;
            public int SavedDrawCount => 20;
            public bool SaveRandomDraws => false;
            public int SkipDraws => 5;
            public int SkipGraph => 10;
            public int SkipPrinting => 100;
            public bool IncludeConstant => true;
            public int[][] Constraints => null;
            public int PriorDegreesOfFreedom => 5;
            public double PriorVariance => 2;
            public double TargetAcceptance => 0.3;
            public int RandomSeed => 9;
            public GraphData GraphData => GraphData.PopulationMean;
            public bool CustomPriorCovarianceMatrix => false;
            public IPriorCovarianceMatrixInfo PriorCovarianceMatrixInfo => null;
            public bool CSV => true;
            public bool DRA => false;
            public bool STD => false;
            public bool PRC => false;
            public bool ALP => false;
            /// <summary>
            /// COV and LOG both follow LogAndCovariances, so one flag turns on both files. CSV is
            /// always on, and DRA, STD, PRC and ALP are always off.
            /// </summary>
            public bool COV => LogAndCovariances;
            public bool LOG => LogAndCovariances;
            public bool LogAndCovariances { get; set; }
            public int VariableCount => 3;
            public IEnumerable<string> VariableLabels => new[] { "Constant", "Size", "Age" };
            public IEnumerable<int> VariableGroups => new[] { 1, 1, 1 };
            public bool UseCovariates => false;
            public int CovariateCount => 0;
            public IEnumerable<string> CovariateLabels => new string[0];
            public int RespondentCount => 1;
            /// <summary>
            /// Every index returns the same respondent, matching RespondentCount of 1.
            /// </summary>
            public BuildRespondent GetRespondent(int idx) => _respondent;
            public string GetRespondentID(int idx) => _respondent.ID;
        }

        /// <summary>
        /// Records how often graph utilities were sent and the status passed to Finished; every
        /// other call does nothing.
        /// </summary>
        private class Progress : IHBProgress
        {
            public int Graphed;
            public OperationResultStatus? Result;
            public void Abort(string strReason) { }
            public void Start() { }
            public void SetGraphLegendText(string strLegend, string strHorzAxis, string strVertAxis) { }
            public void SetGraphXScale(int iXConvergence, int iTotalIters) { }
            public void SetGraphingSkipFactor(int iSkipFactor) { }
            public void SetStatusMessage(string strMsg, double dProgress) { }
            public void SetGraphStatistics(string strStats) { }
            public void SetVariableLabels(string[] astrLabels) { }
            public void SetGraphUtilities(int iIteration, double[] adGraphUtils, double[] adDisplayUtils) => Graphed++;
            public bool CheckForCancel() => false;
            public void Finished(OperationResultStatus result) => Result = result;
        }

        [Fact]
        public void EngineEstimatesTheRegressionOfTheCallersData()
        {
            var files = new Dictionary<string, string>();
            string results = null;
            var progress = new Progress();

            // Estimate fills files with output names mapped to their paths, and sets results to
            // the run's summary text.
            var result = new HBRegEngineImpl().Estimate(new Provider(), progress, ref files, ref results);

            Assert.Equal(OperationResultStatus.Success, result.Status);
            Assert.Equal(OperationResultStatus.Success, progress.Result);
            Assert.Equal(40, progress.Graphed);
            Assert.Contains("Total iterations                          400", results);

            // Point estimates: the case's mean betas over its saved draws.
            var estimates = File.ReadAllLines(files["CSV"]);
            // The files are removed before the asserts, so a failing check does not leave them
            // behind.
            foreach (var f in files.Values) File.Delete(f);
            Assert.Equal("Case,R-Squared,Constant,Size,Age", estimates[0]);
            // Skip(2) drops the Case and R-Squared cells, leaving Constant, Size and Age.
            var betas = estimates[1].Split(',').Skip(2).Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            // Each beta must be within 0.15 of the coefficient the ratings were built from.
            Assert.Equal(1.0, betas[0], 0.15);
            Assert.Equal(2.0, betas[1], 0.15);
            Assert.Equal(-1.0, betas[2], 0.15);
        }

        /// <summary>
        /// Without a progress reporter the run still succeeds, and the log's mean variance of each
        /// variable is the mean of its saved variance draws: the diagonal of the COV file's draws.
        /// </summary>
        [Fact]
        public void LogMeanVarianceIsTheMeanOfTheSavedVarianceDraws()
        {
            var files = new Dictionary<string, string>();
            string results = null;

            // Passes null as the progress reporter.
            var result = new HBRegEngineImpl().Estimate(new Provider { LogAndCovariances = true }, null, ref files, ref results);

            Assert.Equal(OperationResultStatus.Success, result.Status);
            var cov = File.ReadAllLines(files["COV"]).Select(l => l.Split(',')).ToArray();
            var log = File.ReadAllLines(files["LOG"]).ToList();
            foreach (var f in files.Values) File.Delete(f);
            // The three lines after this header hold Constant, Size and Age, in the order of
            // labels.
            int summary = log.IndexOf("Variable        Beta  Variance");
            string[] labels = { "Constant", "Size", "Age" };
            for (int v = 0; v < labels.Length; v++)
            {
                // The COV file's header row gives each variable's column, and each later row is
                // one saved draw.
                int column = Array.IndexOf(cov[0], labels[v]);
                double mean = cov.Skip(1).Average(r => double.Parse(r[column], System.Globalization.CultureInfo.InvariantCulture));
                // Characters 20 to 29 of the summary line hold the mean variance, which must match
                // the draw average to within 0.001.
                Assert.Equal(mean, double.Parse(log[summary + 1 + v].Substring(20, 10)), 0.001);
            }
        }
    }
}
