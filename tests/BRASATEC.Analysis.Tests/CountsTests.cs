/*
 * Runs the counts reports (one-way frequencies, effects of an independent variable on the
 * dependent variable, most frequent combinations) on a ChoiceStudy. It reads what they wrote into
 * a RecordingReportGrid, looking rows up by their first cell and values by cell index. Every test
 * checks that its report finished the grid. One test swaps NoDemographics for a DemographicData
 * built from a CSV file and expects the same figures.
 */
using System.IO;
using System.Linq;
using BRASATEC.Analysis.Mbc.Counts;
using BRASATEC.Analysis.Tests.Support;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Licensing.LicenseManager;
using Xunit;

namespace BRASATEC.Analysis.Tests
{
    /// <summary>
    /// The counts reports, read behind the licence limit: only r1's three tasks are counted.
    /// </summary>
    public class CountsTests
    {
        [Fact]
        public void OneWayFrequenciesCountTheFirstRespondentOnly()
        {
            using (var study = new ChoiceStudy())
            {
                var grid = new RecordingReportGrid();
                var progress = new SilentProgress();
                // Run writes into the grid and reports through progress; Finished and Ended show
                // that both were closed by the time it returned.
                OneWayFrequencies.Run(new LicenseManager(), study.Data, new NoDemographics(), study.Variables, study.Data, null, new NoWeighting(), grid, 2, study.Settings, progress);

                Assert.True(grid.Finished);
                Assert.True(progress.Ended);
                // A row's label sits in cell 0 and its value in cell 1.
                Assert.Equal(1, grid.RowsStartingWith("Respondents Included").Single()[1]);
                Assert.Equal(3, grid.RowsStartingWith("Total Number of Choice Tasks").Single()[1]);
                // r1 saw brand 1 twice and brand 2 once; Buy's off-state category is left out.
                var categoryRows = grid.RowsStartingWith("Category 1").ToList();
                // Several variables have a "Category 1" row, listed in report order; cell 2 of the
                // second and the third of them holds 2.
                Assert.Equal(2.0, categoryRows[1][2]);
                Assert.Equal(2.0, categoryRows[2][2]);
                // No Category 2 row shows N/A in its value cell.
                Assert.DoesNotContain(grid.RowsStartingWith("Category 2"), r => r[1] as string == "N/A");
            }
        }

        [Fact]
        public void EffectsOfAnIndependentVariableOnTheDependentVariable()
        {
            using (var study = new ChoiceStudy())
            {
                var grid = new RecordingReportGrid();
                // ChoiceStudy.Buy is the one dependent variable whose relationship with each
                // independent variable is reported.
                EffectsIVonDV.Run(new LicenseManager(), study.Data, new NoDemographics(), study.Variables, study.Data, null, new NoWeighting(),
                    new[] { ChoiceStudy.Buy }, 0.05, 0.05, grid, 2, study.Settings, new SilentProgress());

                // r1 bought at price levels 1 and 2 but not 3: 2 of 3 tasks, chi-square 3 on 2
                // degrees of freedom (p = exp(-1.5)).
                Assert.True(grid.Finished);
                var priceRow = grid.RowsStartingWith("Price").Single();
                // exp(-1.5) ≈ 0.2231, shown to two places with a trailing asterisk.
                Assert.Equal("0.22*", priceRow[1]);
                // Keeps only the rows with exactly two non-null cells, the label and value pairs
                // of the detail section.
                var detail = grid.Rows.Select(r => r.Where(c => c != null).ToList()).Where(r => r.Count == 2).ToList();
                Assert.Equal("3.00*", detail.First(r => (string)r[0] == "Relationship Chi-Square")[1]);
                // The P-value cell holds a number rather than text, compared to six decimals.
                Assert.Equal(System.Math.Exp(-1.5), (double)detail.First(r => (string)r[0] == "P-value")[1], 6);
            }
        }

        [Fact]
        public void CountsRunWithADemographicsFileAndNoRespondentFilter()
        {
            using (var study = new ChoiceStudy())
            {
                string file = Path.Combine(study.Folder, "demographics.csv");
                // The file lists both r1 and r2, yet each report below still includes one
                // respondent. The Price p-value matches the run without demographics.
                File.WriteAllText(file, "ID,Age\nr1,25\nr2,40\n");
                // The settings and the file path are given as properties, the same settings the
                // reports receive.
                var demographics = new DemographicData { ApplicationSettings = study.Settings, DemographicsFile = file };

                var oneWay = new RecordingReportGrid();
                OneWayFrequencies.Run(new LicenseManager(), study.Data, demographics, study.Variables, study.Data, null, new NoWeighting(), oneWay, 2, study.Settings, new SilentProgress());
                Assert.Equal(1, oneWay.RowsStartingWith("Respondents Included").Single()[1]);

                var effects = new RecordingReportGrid();
                EffectsIVonDV.Run(new LicenseManager(), study.Data, demographics, study.Variables, study.Data, null, new NoWeighting(),
                    new[] { ChoiceStudy.Buy }, 0.05, 0.05, effects, 2, study.Settings, new SilentProgress());
                Assert.Equal("0.22*", effects.RowsStartingWith("Price").Single()[1]);

                var combos = new RecordingReportGrid();
                MostFreqCombo.Run(new LicenseManager(), study.Data, demographics, study.Variables, study.Data, null, new NoWeighting(), 5, combos, 2, study.Settings, new SilentProgress());
                Assert.Equal(1, combos.RowsStartingWith("Respondents Included").Single()[1]);
            }
        }

        [Fact]
        public void MostFrequentCombinations()
        {
            using (var study = new ChoiceStudy())
            {
                var grid = new RecordingReportGrid();
                MostFreqCombo.Run(new LicenseManager(), study.Data, new NoDemographics(), study.Variables, study.Data, null, new NoWeighting(), 5, grid, 2, study.Settings, new SilentProgress());

                Assert.True(grid.Finished);
                Assert.Equal(1, grid.RowsStartingWith("Respondents Included").Single()[1]);
                var buy = grid.RowsStartingWith("Buy").Single();
                Assert.Equal("Category 1", buy[1]);
                // 200 / 3 ≈ 66.67 is 2 of r1's 3 tasks as a percentage, matching r1's two
                // purchases.
                Assert.Equal(200.0 / 3, (double)buy[2], 6);
            }
        }
    }
}
