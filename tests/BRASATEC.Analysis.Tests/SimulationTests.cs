/*
 * Runs each kind of simulator on the small choice study and checks the shares it writes against
 * the logit of known utilities. Scenario builds a one-menu scenario for a simulator type and a
 * price. Simulate saves a utility run with a constant of 0 and a price utility of -2, then runs
 * the simulator to completion. The output lands in a RecordingReportGrid, and each test reads its
 * cells back by the row's first label. Every test disposes its study so the temporary folder is
 * removed, and the locale test puts the thread culture back.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Analysis.Tests.Support;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Licensing.LicenseManager;
using Xunit;

namespace BRASATEC.Analysis.Tests
{
    /// <summary>
    /// The simulators on a logit run whose "yes" utility is -2 times the linearly coded price
    /// (price 10, 20, 30 coded -0.5, 0, 0.5): shares of 0.731, 0.5 and 0.269.
    /// </summary>
    public class SimulationTests
    {
        /// <summary>
        /// Price 10 codes as -0.5, so the "yes" utility is -2 * -0.5 = 1 and the share is e / (1 +
        /// e), about 0.731.
        /// </summary>
        private static readonly double YesAtPrice10 = Math.Exp(1) / (1 + Math.Exp(1));

        /// <summary>
        /// The price is given as a category value (10, 20 or 30), not a level index; brand is fixed
        /// at "1" and Buy reads the run saved under UtilityRun.Name.
        /// </summary>
        private static MBCScenario Scenario(SimulatorType type, string price)
        {
            var scenario = new MBCScenario { Label = "Base", Option = new ScenarioOption(3) };
            scenario.Option.Variables[ChoiceStudy.Price].Value = price;
            scenario.Option.Variables[ChoiceStudy.Brand].Value = "1";
            scenario.Settings.Type = type;
            scenario.Settings.SetUtilitySet(ChoiceStudy.Buy, UtilityRun.Name);
            return scenario;
        }

        private static RecordingReportGrid Simulate(ChoiceStudy study, MBCScenario scenario, string generator = "Logit", CultureInfo locale = null)
        {
            // Each call saves run1 for Buy again; runs saved earlier under other names, such as
            // the brand run, stay beside it.
            var utilities = UtilityRun.Save(study, generator, 0, -2);
            var grid = new RecordingReportGrid();
            // Without a locale the invariant culture is used; GetResult blocks, so the grid is
            // complete when it is returned.
            SimulatorFactory.Create(scenario.Settings.Type, locale ?? CultureInfo.InvariantCulture)
                .SimulateAsync(new LicenseManager(), scenario, study.Variables, new NettedVariableInfo(), study.Data,
                    new NoDemographics(), study.Data, utilities, grid, 3, new SilentProgress())
                .GetAwaiter().GetResult();
            return grid;
        }

        [Fact]
        public void ChoiceProbabilitiesFollowTheLogitOfTheScenarioMenu()
        {
            using (var study = new ChoiceStudy())
            {
                var grid = Simulate(study, Scenario(SimulatorType.ChoiceProbability, "10"));

                // The labels are read from the variable table rather than written out, and
                // category 0 of Buy is "yes".
                string yes = study.Variables.GetVariableCategoryLabel(ChoiceStudy.Buy, 0);
                string no = study.Variables.GetVariableCategoryLabel(ChoiceStudy.Buy, 1);
                // Cell 1 is the first cell after the row label; the 6 compares to six decimal
                // places.
                Assert.Equal(YesAtPrice10, (double)grid.RowsStartingWith(yes).Single()[1], 6);
                Assert.Equal(1 - YesAtPrice10, (double)grid.RowsStartingWith(no).Single()[1], 6);
            }
        }

        [Fact]
        public void IndividualResultsStayUnderTheirVariablesColumnsWhenAnotherVariableHasNone()
        {
            using (var study = new ChoiceStudy())
            {
                // Brand becomes a second dependent with category 1 as its off state, so a separate
                // logit run can be saved for it under "brand".
                study.Variables.SetVariableType(ChoiceStudy.Brand, MbcVariableType.Dependent);
                study.Variables.SetVariableCategoryOffstate(ChoiceStudy.Brand, 1, true);
                UtilityRun.Save(study, "Logit", 0, -2, "brand", ChoiceStudy.Brand);
                var scenario = Scenario(SimulatorType.ChoiceProbability, "10");
                scenario.Settings.SetUtilitySet(ChoiceStudy.Brand, "brand");
                scenario.Settings.SaveIndividualResults = true;

                // Buy's run is saved as HB, which gives r1 individual utilities; Brand's run stays
                // logit.
                var grid = Simulate(study, scenario, "HB");

                // Brand's logit run has no individual results: its two columns stay empty.
                var row = grid.RowsStartingWith("r1").Single();
                Assert.Null(row[1]);
                Assert.Null(row[2]);
                // Column 3 follows Brand's two empty columns and holds r1's "yes" share for Buy.
                Assert.Equal(YesAtPrice10, (double)row[3], 6);
            }
        }

        [Fact]
        public void CombinatorialSimulationReportsTheFirstChoiceOfEachRespondent()
        {
            using (var study = new ChoiceStudy())
            {
                var scenario = Scenario(SimulatorType.CombinatorialChoices, "10");
                // With point estimates, r1's own utilities are used: "yes" at price 10 has utility
                // 1, so r1's first choice is "yes".
                scenario.Settings.DrawType = CombinatorialDrawType.PointEstimates;

                var grid = Simulate(study, scenario, "HB");

                string yes = study.Variables.GetVariableCategoryLabel(ChoiceStudy.Buy, 0);
                var combination = grid.RowsStartingWith("[Buy] " + yes).Single();
                Assert.Equal(1.0, (double)combination[1]);
            }
        }

        [Fact]
        public void SensitivityTableStepsThePriceThroughItsLevels()
        {
            using (var study = new ChoiceStudy())
            {
                // Base price 20; step Two puts points between the levels, so the rows run 10, 15,
                // 20, 25, 30.
                var scenario = Scenario(SimulatorType.Sensitivity, "20");
                var table = new SensitivityTable();
                table.AddItem(new SensitivityTableItem
                {
                    DependentVariable = ChoiceStudy.Buy,
                    DependentCategories = new[] { 0 },
                    IndependentVariables = new[] { new SensitivityTableItem.IVInfo { Variable = ChoiceStudy.Price, InterpolationStep = SensitivityTableItem.InterpolationSteps.Two } }
                });
                scenario.Settings.SensitivityTables.AddTable(table);

                var grid = Simulate(study, scenario);

                // Row labels are the price points written in the invariant culture.
                var shares = new[] { "10", "15", "20", "25", "30" }.Select(p => (double)grid.RowsStartingWith(p).Single()[1]).ToArray();
                Assert.Equal(YesAtPrice10, shares[0], 6);
                Assert.Equal(0.5, shares[2], 6);
                Assert.Equal(1 - YesAtPrice10, shares[4], 6);
                // Interpolated points fall between their neighbours: 15 codes as -0.25, a utility
                // of 0.5 and a share of about 0.622.
                Assert.True(shares[1] < shares[0] && shares[3] < shares[2]);
            }
        }

        [Fact]
        public void SensitivityStepIsReadInTheLocaleItIsWrittenIn()
        {
            // The thread runs en-US while the simulator gets de-DE, so the step's text only
            // matches when it is read in the simulator's locale.
            var system = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                using (var study = new ChoiceStudy())
                {
                    var scenario = Scenario(SimulatorType.Sensitivity, "20");
                    var table = new SensitivityTable();
                    table.AddItem(new SensitivityTableItem
                    {
                        DependentVariable = ChoiceStudy.Buy,
                        DependentCategories = new[] { 0 },
                        IndependentVariables = new[] { new SensitivityTableItem.IVInfo { Variable = ChoiceStudy.Price, InterpolationStep = SensitivityTableItem.InterpolationSteps.Custom, CustomSteps = new[] { 12.5 } } }
                    });
                    scenario.Settings.SensitivityTables.AddTable(table);

                    // de-DE writes the decimal comma, which is why the row is labelled "12,5".
                    var grid = Simulate(study, scenario, locale: new CultureInfo("de-DE"));

                    // Price 12.5 codes as -0.375: a "yes" utility of 0.75.
                    Assert.Equal(1 / (1 + Math.Exp(-0.75)), (double)grid.RowsStartingWith("12,5").Single()[1], 6);
                }
            }
            finally
            {
                // Restored in finally so the thread culture carries into later tests unchanged,
                // even after a failed assert.
                Thread.CurrentThread.CurrentCulture = system;
            }
        }
    }
}
