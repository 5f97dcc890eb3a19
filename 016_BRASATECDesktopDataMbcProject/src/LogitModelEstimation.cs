/*
 * Runs a logit estimation for one model of a project and stores the result as a new utility
 * archive. Estimate creates an instance that serves as both the data provider and the settings
 * source for Logit. It opens a Build over the project's data, filters and tasks, copies each
 * usable respondent into a memory-mapped list, and tallies weighted tasks and choices along the
 * way. It then writes a descriptive build report and runs Logit against the instance; on success
 * it saves the coefficients, model settings, report and filter summary into an archive obtained
 * from the utility manager. The Build is disposed whether or not estimation succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using BRASATEC.Files.Archive;
using BRASATEC.Analysis.Mbc.Logit;
using BRASATEC.Analysis.Mbc.Simulation;   
using BRASATEC.Shared.SpecializedCollections;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Desktop.Licensing.LicenseManager;
using BRASATEC.Files.Writers.Csv;
using BRASATEC.Extensions.Core;
using System.Globalization;

namespace BRASATEC.Desktop.Data.Mbc.Project
{
    /// <summary>
    /// The settings members read through to the model each time they are accessed, while the data
    /// members are set once inside Estimate and stay fixed for the run.
    /// </summary>
    public class LogitModelEstimation : ILogitDataProvider, ILogitSettings
    {
        private IMBCProject _project;
        private Models.IModel _model;
        private Build _build;
        /// <summary>
        /// Filled by Estimate through a writer, then read by position through GetRespondent;
        /// NumRespondents reports its count.
        /// </summary>
        private MemoryMappedList<BuildRespondent> _respondents;

        /// <summary>
        /// Estimate Logit utilities
        /// </summary>
        public static void Estimate(ILicenseManager licenseManager, Models.IModel model, IMBCProject project, IUtilityManager utilities, ILogitProgress progress)
        {
            // Upper bound on respondents included in the run, taken from the license; the read
            // loop stops once this many have been stored.
            int respondentMax = licenseManager.GetLicenseLimit(ProductCode.MBC, LicenseComponent.Respondents);

            // VariableLabels is a deferred Select, so StripReturns runs whenever it is enumerated,
            // as when the CSV header is written; NumVariables counts the same label list built a
            // second time.
            LogitModelEstimation logit = new LogitModelEstimation()
            {
                _project = project,
                _model = model,
                _respondents = new MemoryMappedList<BuildRespondent>(),
                VariableLabels = Build.CreateVariableLabelList(project.VariableInfo, model).Select(s => s.StripReturns()),
                NumVariables = Build.CreateVariableLabelList(project.VariableInfo, model).Count(),
                VariableGroups = Build.CreateVariableGroupList(project.VariableInfo, model),
                Constraints = Build.CreateConstraintList(project.VariableInfo, model, model.ConstraintInfo),
            };

            //Initialize the build
            Build build = logit._build = Build.Open(project.DataInfo,
                                                                           project.DemographicData,
                                                                           project.TaskListInfo,
                                                                           project.RespondentFilterInfo,
                                                                           project.RespondentWeightInfo,
                                                                           null,
                                                                           project.VariableInfo,
                                                                           model);

            // The finally block disposes the Build even when no respondents are found or
            // estimation throws.
            try
            {
                //Descriptive statistics
                double[] choiceCountsByCategory = new double[project.VariableInfo.GetVariableCategoryCount(model.DependentVariable)];
                // Both totals are sums of respondent weights, so with unit weights they equal
                // plain respondent and task counts.
                double respondentWeightCount = 0.0, taskCount = 0.0;

                //Read in all the respondents and determine some stats
                int numRespondents = 0;
                // The writer is disposed at the end of this block, before Logit reads the list
                // through GetRespondent.
                using (MemoryMappedListWriter<BuildRespondent> writer = logit._respondents.GetWriter())
                {
                    // Reads until the Build reports NoneLeft; a respondent with any other status
                    // than OK is passed over without ending the loop.
                    for (var br = build.GetNextRespondent(); br.Status != BuildRespondentResultStatus.NoneLeft; br = build.GetNextRespondent())
                    {
                        //If this respondent is OK
                        if (br.Status == BuildRespondentResultStatus.OK)
                        {
                            BuildRespondent bRespondent = br.Respondent;

                            //If there are tasks
                            if (bRespondent.Tasks != null && bRespondent.Tasks.Length > 0)
                            {
                                // Weighted task total: a respondent with 10 tasks and weight 1.5
                                // adds 15.
                                taskCount += bRespondent.Tasks.Length * bRespondent.Weight;
                                foreach (BuildRespondent.Task t in bRespondent.Tasks)
                                {
                                    // Each task's Y entries add to the category at the same index,
                                    // scaled by weight; Y of {0,1,0} with weight 2 adds 2 to the
                                    // second category.
                                    for (int n = 0; n < t.Y.Length; n++)
                                        choiceCountsByCategory[n] += t.Y[n] * bRespondent.Weight;
                                }

                                respondentWeightCount += bRespondent.Weight;
                                writer.Add(bRespondent);
                                // The counter rises only after a respondent is stored, so with a
                                // limit of 250 the loop ends right after the 250th is added.
                                if (++numRespondents >= respondentMax)
                                    break;
                            }
                        }
                    }
                }

                StringBuilder buildReport = new StringBuilder();
                buildReport.AppendLine("Run includes {0} respondents ({1} weighted).", numRespondents, respondentWeightCount.ToString("f2"));
                buildReport.AppendLine();
                buildReport.AppendLine("{0} tasks are included in this model, for a weighted average of {1} tasks per respondent.",
                          taskCount, (taskCount / respondentWeightCount).ToString("f1"));
                buildReport.AppendLine();
                buildReport.AppendLine("Total number of choices in each response category:");
                buildReport.AppendLine("Category  Frequency  Percent");
                buildReport.AppendLine("-----------------------------------------------------");
                // Percent is weighted choices over weighted tasks: 30 choices in a category out of
                // 120 tasks prints 25.00%.
                for (int n = 0; n < choiceCountsByCategory.Length; n++)
                    buildReport.AppendLine("{0,8}  {1,9}  {2,6}%", n + 1, choiceCountsByCategory[n].ToString("f1"), (choiceCountsByCategory[n] / taskCount * 100).ToString("f2"));
                buildReport.AppendLine();
                buildReport.AppendLine();
                // The report is stored before the empty check below, so it is set even when that
                // check throws.
                logit.BuildReport = buildReport.ToString();

                //Don't continue if there were no respondents
                if (numRespondents == 0)
                    throw new Exception("There were no respondents included in the build.  Please check task filters, respondent filters, and conditional dependent variables.");

                // Logit pulls settings, variables, constraints and respondents from this instance
                // through its two interfaces.
                Logit logitCalc = new Logit(logit);
                // When estimation reports failure nothing is archived and the status update below
                // is skipped.
                if (logitCalc.Estimate(progress))
                {
                    double[] b = null;
                    double loglik = 0.0;
                    string strTable = null, strReport = null;

                    // b is written as the second CSV row beneath the label row, one value per
                    // column in the order returned here.
                    logitCalc.GetPostEstimationData(out b, out loglik, out strReport, out strTable);

                    UtilityArchiveInfo projectIDFile = new UtilityArchiveInfo()
                    {
                        Generator = "Logit",
                        Project = Path.GetFileNameWithoutExtension(project.GetProjectFileName()),
                        DependentVariable = model.DependentVariable,
                        Created = DateTime.Now
                    };

                    // The label joins the dependent variable's label, the text (Logit) and the
                    // creation time as day, abbreviated month, four-digit year, hours and minutes;
                    // the month abbreviation follows the current culture.
                    string strLabel = string.Format("{0} (Logit) {1}", project.VariableInfo.GetVariableLabel(model.DependentVariable), projectIDFile.Created.ToString("dMMMyyyy HHmm"));
                    // Characters that are invalid in file names or paths are dropped before the
                    // label is handed to the utility manager.
                    strLabel = new string((from c in strLabel where !Path.GetInvalidFileNameChars().Contains(c) && !Path.GetInvalidPathChars().Contains(c) select c).ToArray());
                    strLabel = utilities.RequestUniqueArchiveLabel(strLabel);
                    using (BRASATECArchive archive = utilities.CreateArchive(strLabel))
                    {
                        archive.AddFile(utilities.DefaultProjectIDFile, projectIDFile.ToString(), Encoding.UTF8);
                        archive.AddFile(utilities.DefaultSettingsFile, model.SerializeModel(), Encoding.UTF8);
                        using (StringWriter stringWriter = new StringWriter())
                        {
                            using (var csvWriter = new CsvStreamWriter(stringWriter, CultureInfo.InvariantCulture))
                            {
                                csvWriter.WriteRecord(logit.VariableLabels);
                                // Invariant culture keeps the decimal separator a period
                                // regardless of the user's regional settings.
                                csvWriter.WriteRecord(from d in b select d.ToString(CultureInfo.InvariantCulture));
                                // Closed before the StringWriter's text is read, so the archived
                                // text holds both records.
                                csvWriter.Close();
                            }

                            archive.AddFile(utilities.DefaultUtilitiesFile, stringWriter.ToString(), Encoding.UTF8);
                        }
                        archive.AddFile("report.txt", strReport, Encoding.UTF8);
                        StringBuilder filterSummary = new StringBuilder();
                        filterSummary.AppendLine(project.TaskListInfo.GetSummary(true));
                        filterSummary.AppendLine(project.RespondentFilterInfo.GetFilterSummary(true, new Legacy.Demographics.DemographicVariableInfoAdapter(project.DemographicData)));
                        // A weighting variable of 0 is treated as no weighting, so this line is
                        // added only when one is set.
                        if (project.RespondentWeightInfo.WeightingVariable != 0)
                            filterSummary.AppendLine("Respondent weighting variable: {0}", project.VariableInfo.GetVariableLabel(project.RespondentWeightInfo.WeightingVariable));
                        archive.AddFile("filters.txt", filterSummary.ToString(), Encoding.UTF8);
                        // Nothing is persisted until Save; the using block then disposes the
                        // archive.
                        archive.Save();
                    }

                    // Called only after the archive has been saved.
                    utilities.UpdateStatus();
                }
            }
            finally
            {
                build?.Dispose();
            }
        }

        #region ILogitSettings

        /// <summary>
        /// Each settings value is read from the model on every access rather than stored here.
        /// </summary>
        public double StepValue => _model.LogitSettings.StepValue;

        public int MaxIterations => _model.LogitSettings.MaxIterations;

        public double ConvergenceLimit => _model.LogitSettings.ConvergenceLimit;

        public bool UseRespondentWeights => _model.LogitSettings.UseRespondentWeights;

        #endregion

        #region ILogitDataProvider

        public int[][] Constraints { get; private set; }

        public string BuildReport { get; private set; }

        public IEnumerable<string> VariableLabels { get; private set; }

        public int NumVariables { get; private set; }

        public int[] VariableGroups { get; private set; }

        /// <summary>
        /// Count of respondents stored by Estimate, at most the license limit.
        /// </summary>
        public int NumRespondents => _respondents.Count;

        /// <summary>
        /// idx is a position in the order respondents were added, from 0 to NumRespondents minus 1.
        /// </summary>
        public BuildRespondent GetRespondent(int idx) => _respondents[idx];

        #endregion
    }
}
