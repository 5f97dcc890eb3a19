/*
 * Exercises the project jobs end to end on a two-respondent study that each test builds in its own
 * temporary folder and deletes at the end of its using block. Most tests make a project with
 * Study.CreateProject and give it a Buy-on-Price model through BuyOnPrice, then pass the project's
 * data, filter, weight, variable and utility objects to the job under test. Estimations get a
 * Progress, and simulations get a SilentProgress and a RecordingReportGrid, so results can be read
 * back without a window. Each test then checks files on disk, the project's managers or a reopened
 * copy of the project.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Models;
using BRASATEC.Desktop.Data.Mbc.Project;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Desktop.Data.RespondentFilterInfo;
using BRASATEC.Desktop.Licensing.LicenseManager;
using BRASATEC.Desktop.Tests.Support;
using Xunit;

namespace BRASATEC.Desktop.Tests
{
    /// <summary>
    /// The project jobs of the program, driven through the project classes the project view uses.
    /// </summary>
    public class ProjectJobTests
    {
        /// <summary>
        /// Fetches the model whose dependent variable is Buy, drops its empty variable specs and
        /// adds Price with linear coding. Spec 0 is then Price, which the save-and-reopen test
        /// reads back; the model object is returned so other jobs can be handed the same model.
        /// </summary>
        private static IModel BuyOnPrice(IMBCProject project)
        {
            IModel model = project.ModelManager.GetModel(Study.Buy, project.VariableInfo, false);
            model.RemoveEmptyVariableSpecs();
            model.AddVariableSpec(Study.Price, AttributeCodingMethod.Linear, new[] { 0 });
            return model;
        }

        [Fact]
        public void SaveAndReopenKeepTheProjectAndItsRelativeFiles()
        {
            using (var study = new Study())
            {
                IMBCProject project = study.CreateProject();
                project.SetNotes("Pilot wave");
                BuyOnPrice(project);
                string copy = Path.Combine(study.Folder, "copy.mbc");

                // The test expects SaveAs to return false for this save, and the reopen that
                // follows reads the saved copy rather than the original project.
                Assert.False(project.SaveAs(copy));
                IMBCProject reopened = MBCProject.OpenProject(copy, null, null, study.Settings);

                Assert.Equal("Pilot wave", reopened.GetNotes());
                Assert.Equal(MbcVariableType.Dependent, reopened.VariableInfo.GetVariableType(Study.Buy));
                // The copy sits in the same folder as choices.csv and demographics.csv, so the
                // file paths read back from it must equal the original paths.
                Assert.Equal(study.DataFile, reopened.DataInfo.GetDataFile());
                Assert.Equal(study.DemographicsFile, reopened.DemographicData.DemographicsFile);
                Assert.Equal(Study.Price, reopened.ModelManager.GetModel(Study.Buy, reopened.VariableInfo, true).GetVariableSpecVariable(0));
                // A project that has just been opened and not yet changed must not report unsaved
                // changes.
                Assert.False(reopened.IsDirty);
            }
        }

        [Fact]
        public void DataFileSummaryCountsTheRespondentsAndTasks()
        {
            using (var study = new Study())
            {
                // choices.csv holds respondents r1 and r2 with three task rows each, so the
                // summary must mention a 2 and a 3.
                string summary = study.CreateProject().DataInfo.GetSummary(null);

                Assert.Contains("2", summary);
                Assert.Contains("3", summary);
            }
        }

        [Fact]
        public void DataFileSummaryOfAHeaderWithoutRowsCountsNoRespondents()
        {
            using (var study = new Study())
            {
                string file = Path.Combine(study.Folder, "headeronly.csv");
                // Only the header line of choices.csv is written, followed by a newline, so the
                // file has columns but no respondent rows.
                File.WriteAllText(file, File.ReadAllLines(study.DataFile)[0] + "\n");

                string summary = DataFile.BuildSummary(file, CultureInfo.InvariantCulture);

                Assert.Contains("Number of respondents: 0", summary);
            }
        }

        [Fact]
        public void HeaderlessDataFileKeepsItsFirstRowAsData()
        {
            using (var study = new Study())
            {
                // No header line; the respondent IDs in column 0 are not numbers.
                string file = Path.Combine(study.Folder, "noheader.csv");
                // Dropping the header leaves "r1,1,1,1" as the first line; it must be read as r1's
                // first task, so r1 still ends up with all three tasks.
                File.WriteAllText(file, string.Join("\n", File.ReadAllLines(study.DataFile).Skip(1)) + "\n");

                using (DataFile data = DataFile.OpenFile(file, CultureInfo.InvariantCulture))
                {
                    Respondent first;
                    Assert.True(data.ReadNextRespondent(out first));
                    Assert.Equal("r1", first.RespondentID);
                    Assert.Equal(3, first.Tasks.Length);
                }
            }
        }

        [Fact]
        public void CategoryValuesImportIntoTheVariableTable()
        {
            using (var study = new Study())
            {
                IMBCProject project = study.CreateProject();
                string file = Path.Combine(study.Folder, "values.csv");
                // Variables and categories in this file are numbered from 1, while Query takes
                // zero-based indexes. Row "1,2" therefore answers Query(Price, 1) with Middle and
                // 19.5, and no row answers category index 2.
                File.WriteAllText(file, "Variable,Category,Label,Value\n1,1,Cheap,9.5\n1,2,Middle,19.5\n");
                ValuesFile values = ValuesFile.OpenFile(file, CultureInfo.InvariantCulture);

                string label = null;
                double value = 0;
                // label and value are passed by ref, so a successful query overwrites both of them
                // before they are copied into the variable table.
                Assert.True(values.Query(Study.Price, 1, ref label, ref value));
                project.VariableInfo.SetVariableCategoryLabel(Study.Price, 1, label);
                project.VariableInfo.SetVariableCategoryValue(Study.Price, 1, value);

                Assert.Equal("Middle", project.VariableInfo.GetVariableCategoryLabel(Study.Price, 1));
                Assert.Equal(19.5, project.VariableInfo.GetVariableCategoryValue(Study.Price, 1));
                Assert.False(values.Query(Study.Price, 2, ref label, ref value));
            }
        }

        [Fact]
        public void FiltersWeightsAndTaskFiltersShapeTheBuild()
        {
            using (var study = new Study())
            {
                IMBCProject project = study.CreateProject();
                project.UseRespondentFilter = true;
                // The comparison is applied to demographic variable 1. r1 (age 25) fails "greater
                // than 30" and r2 (age 40) passes, so only r2 reaches the build.
                project.RespondentFilterInfo.AddRespondentFilter(1, RespondentFilterComparator.GreaterThan, 30);
                // Variable 2 of the demographics file gives r2 a weight of 0.5, which the build
                // must carry onto the respondent.
                project.RespondentWeightInfo.WeightingVariable = 2;
                // Excluding one of the three tasks leaves each accepted respondent with two tasks.
                project.TaskListInfo.SetIncludeTask(2, false);

                using (Build build = Build.Open(project.DataInfo, project.DemographicData, project.TaskListInfo, project.RespondentFilterInfo,
                    project.RespondentWeightInfo, null, project.VariableInfo, BuyOnPrice(project)))
                {
                    // Respondents come back in file order, so the first result is r1, rejected by
                    // the filter, and the second is r2.
                    BuildRespondentResult first = build.GetNextRespondent();
                    BuildRespondentResult second = build.GetNextRespondent();

                    Assert.Equal(BuildRespondentResultStatus.RejectedByRespFilter, first.Status);
                    Assert.Equal(BuildRespondentResultStatus.OK, second.Status);
                    Assert.Equal("r2", second.Respondent.ID);
                    Assert.Equal(0.5, second.Respondent.Weight);
                    Assert.Equal(2, second.Respondent.Tasks.Length);
                }
            }
        }

        [Fact]
        public void ModelSpecificationsImportFromCsv()
        {
            using (var study = new Study())
            {
                string file = Path.Combine(study.Folder, "models.csv");
                // DV and IV are 1-based column numbers: 3 maps to Buy (index 2) and 1 maps to
                // Price (index 0). The coding number is kept as written, and the Yes column
                // becomes a bool array.
                File.WriteAllText(file, "DV,IV,Coding,Yes\n3,1,4,1\n3,2,1,1\n");

                ModelSpecificationFile specs = ModelSpecificationFile.OpenFile(file, CultureInfo.InvariantCulture);

                Assert.Equal(2, specs.Specifications.Length);
                Assert.Equal(Study.Buy, specs.Specifications[0].Item1);
                Assert.Equal(Study.Price, specs.Specifications[0].Item2);
                Assert.Equal(4, specs.Specifications[0].Item3);
                Assert.Equal(new[] { true }, specs.Specifications[1].Item4);
            }
        }

        [Fact]
        public void DesignExportsForTheFirstRespondentBehindTheLicence()
        {
            using (var study = new Study())
            {
                IMBCProject project = study.CreateProject();
                string file = Path.Combine(study.Folder, "Design.csv");

                Assert.True(BuildExport.Export(new LicenseManager(), file, project.DataInfo, project.DemographicData, project.TaskListInfo,
                    project.RespondentFilterInfo, project.RespondentWeightInfo, project.VariableInfo, BuyOnPrice(project), study.Settings));

                // Blank lines are dropped. Every line after the header must belong to r1, so the
                // export covers the first respondent only.
                string[] lines = File.ReadAllLines(file).Where(l => l.Length > 0).ToArray();
                Assert.All(lines.Skip(1), l => Assert.StartsWith("r1", l));
            }
        }

        [Fact]
        public void LogitEstimationSavesAUtilityRunThatCanBeRenamedAndRemoved()
        {
            using (var study = new Study())
            {
                IMBCProject project = study.CreateProject();
                // The estimation stores its result as a utility archive in the project, and Single
                // asserts that exactly one run was saved.
                LogitModelEstimation.Estimate(new LicenseManager(), BuyOnPrice(project), project, project.UtilityManager, new Progress());

                string run = project.UtilityManager.ArchiveList.Single();
                Assert.Equal("Logit", project.UtilityManager.GetArchiveInfo(run).Generator);
                using (var archive = project.UtilityManager.OpenArchive(run))
                {
                    Assert.NotEmpty(archive.ExtractFile("report.txt"));
                    // The default utilities file of the run must hold exactly two lines once
                    // trimmed.
                    Assert.Equal(2, archive.ExtractFile(project.UtilityManager.DefaultUtilitiesFile).Trim().Split('\n').Length);
                }

                // Renaming changes the archive list in place, and removing the renamed run leaves
                // the list empty.
                Assert.True(project.UtilityManager.RenameArchive(run, "Renamed"));
                Assert.Equal(new[] { "Renamed" }, project.UtilityManager.ArchiveList);
                project.UtilityManager.RemoveArchive("Renamed");
                Assert.Empty(project.UtilityManager.ArchiveList);
            }
        }

        /// <summary>
        /// Writes a minimal run: an archive under the given label whose project ID file holds the
        /// text of a UtilityArchiveInfo. GetArchiveInfo reads Generator back from this file, which
        /// lets tests tell runs apart by generator.
        /// </summary>
        private static void SaveRun(IMBCProject project, string label, string generator)
        {
            var info = new UtilityArchiveInfo
            {
                Generator = generator,
                Project = Path.GetFileNameWithoutExtension(project.GetProjectFileName()),
                DependentVariable = Study.Buy,
                Created = DateTime.Now,
            };
            using (var archive = project.UtilityManager.CreateArchive(label))
            {
                // The archive is saved inside the using block, before it is disposed, so the run
                // exists once the method returns.
                archive.AddFile(project.UtilityManager.DefaultProjectIDFile, info.ToString(), Encoding.UTF8);
                archive.Save();
            }
        }

        [Fact]
        public void ANewRunUnderTheNameOfARenamedOrRemovedRunShowsItsOwnInfo()
        {
            using (var study = new Study())
            {
                IMBCProject project = study.CreateProject();
                LogitModelEstimation.Estimate(new LicenseManager(), BuyOnPrice(project), project, project.UtilityManager, new Progress());
                string run = project.UtilityManager.ArchiveList.Single();
                Assert.Equal("Logit", project.UtilityManager.GetArchiveInfo(run).Generator);

                // After the Logit run is renamed, its old name is free again, and a run saved
                // under it must report its own generator (HB), not the renamed run's.
                Assert.True(project.UtilityManager.RenameArchive(run, "Renamed"));
                SaveRun(project, run, "HB");
                Assert.Equal("HB", project.UtilityManager.GetArchiveInfo(run).Generator);

                // The same holds after a removal: the new run under the removed name must show
                // Logit from its own info.
                project.UtilityManager.RemoveArchive(run);
                SaveRun(project, run, "Logit");
                Assert.Equal("Logit", project.UtilityManager.GetArchiveInfo(run).Generator);
            }
        }

        [Fact]
        public void HbEstimationCancelledBeforeTheEndSavesNoRun()
        {
            using (var study = new Study())
            {
                IMBCProject project = study.CreateProject();
                IModel model = BuyOnPrice(project);
                // Very few iterations keep a run short. The Progress below answers every cancel
                // check with true, so the run must end without saving an archive.
                model.HBSettings.BurnInIterations = 10;
                model.HBSettings.SavedDraws = 5;
                model.HBSettings.SkipDraws = 1;

                HBModelEstimation.Estimate(new LicenseManager(), model, project, project.UtilityManager, study.Settings, new Progress { Cancel = true });

                Assert.Empty(project.UtilityManager.ArchiveList);
            }
        }

        [Fact]
        public void ScenariosAndNettedVariablesSimulateAndSaveWithTheProject()
        {
            using (var study = new Study())
            {
                IMBCProject project = study.CreateProject();
                LogitModelEstimation.Estimate(new LicenseManager(), BuyOnPrice(project), project, project.UtilityManager, new Progress());
                // SuggestLabel("") yields "Scenario1" here, which the simulation and the reopen
                // checks below rely on. A Price value of "10" matches the first price level set in
                // CreateProject.
                var scenario = new MBCScenario { Label = project.ScenarioManager.SuggestLabel(""), Option = new ScenarioOption(3) };
                scenario.Option.Variables[Study.Price].Value = "10";
                // The scenario takes its utilities for Buy from the single Logit run estimated
                // above.
                scenario.Settings.SetUtilitySet(Study.Buy, project.UtilityManager.ArchiveList.Single());
                project.ScenarioManager.AddScenario(scenario);
                // The netted variable "Any" contains only Buy category 0, so its simulated result
                // must equal that category's own row.
                project.NettedVariableManager.AddVariable(new NettedVariable { Label = "Any", Categories = new[] { new NettedVariable.VariableCategoryPair { Variable = Study.Buy, Category = 0 } } });
                var grid = new RecordingReportGrid();

                // The simulation is awaited synchronously, so the grid is complete before it is
                // read and before the project is saved.
                SimulatorFactory.Create(SimulatorType.ChoiceProbability, CultureInfo.InvariantCulture).SimulateAsync(new LicenseManager(),
                    project.ScenarioManager.GetScenario("Scenario1"), project.VariableInfo, project.NettedVariableManager, project.DataInfo,
                    project.DemographicData, project.TaskListInfo, project.UtilityManager, grid, 3, new SilentProgress()).GetAwaiter().GetResult();
                // The scenario and the netted variable are saved with the project, and the
                // reopened copy must list both of them.
                project.Save();
                IMBCProject reopened = MBCProject.OpenProject(project.GetProjectFileName(), null, null, study.Settings);

                // Finds the grid row whose first non-empty cell is the label of Buy category 0 and
                // takes the value in cell 1.
                double yes = (double)grid.RowsStartingWith(project.VariableInfo.GetVariableCategoryLabel(Study.Buy, 0)).Single()[1];
                // Both values come from the same category, so they must agree to 6 decimal places.
                Assert.Equal(yes, (double)grid.RowsStartingWith("Any").Single()[1], 6);
                Assert.Equal(new[] { "Scenario1" }, reopened.ScenarioManager.ScenarioLabels);
                Assert.Equal("10", reopened.ScenarioManager.GetScenario("Scenario1").Option.Variables[Study.Price].Value);
                Assert.Equal(new[] { "Any" }, reopened.NettedVariableManager.VariableLabels);
            }
        }

        [Fact]
        public void ErrorChecklistReportsAMissingDataFileAndAnUnsavedProject()
        {
            using (var study = new Study())
            {
                IMBCProject project = study.CreateProject();
                // Deleting the data file after the project is created must raise an error. Because
                // CreateProject never saves, the checklist must also warn that the project has not
                // been saved.
                File.Delete(study.DataFile);

                var errors = project.QueryErrors(null).ToList();

                Assert.Contains(errors, e => e.Type == ErrorQueryResultType.Error && e.Message.Contains("data file does not exist"));
                Assert.Contains(errors, e => e.Type == ErrorQueryResultType.Warning && e.Message.Contains("not been saved"));
            }
        }
    }
}
