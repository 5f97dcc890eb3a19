/*
 * Runs a logit estimation for one model and stores the result as a utility archive. Estimate opens
 * a Build over the project's data and reads respondents from it into a list, up to a licensed
 * limit. While reading, it tallies weighted tasks and choices into a text report. It then passes
 * the estimation object to the logit engine, which reads respondents, labels, groups, constraints
 * and settings back through its interface members. On success, the utilities, model, report and
 * filter summary are written as files into a new archive, and LogitProgressAdapter lets the build
 * report progress through the engine's progress object.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Common;
using BRASATEC.Data;
using BRASATEC.Data.IO;
using BRASATEC.MBC.Build;
using BRASATEC.MBC.Logit;
using BRASATEC.MBC.Utilities;



namespace BRASATEC.MBC.Project
{
    /// <summary>
    /// Maps the build's IProgressMeter calls onto an ILogitProgress; calls with no counterpart do
    /// nothing.
    /// </summary>
    public class LogitProgressAdapter : IProgressMeter
    {
        public LogitProgressAdapter(ILogitProgress progress)
        {
            this.progress = progress;
        }

        #region IProgressMeter Members

        void IProgressMeter.Begin()
        {
            progress.ShowProgress();
        }

        bool IProgressMeter.CheckForCancel()
        {
            return progress.CheckForCancel();
        }

        bool IProgressMeter.EnableCancel(bool bEnable)
        {
            return true; // We also do not support this function.  We could return false, but that would cause the engine code to return
            // without drawing, which would keep the form from showing.  So we return true.
        }

        void IProgressMeter.EnableVisualProgress(bool bEnable)
        {
            // Logit does not support this functions.
        }

        void IProgressMeter.IncrementPosition(string strMsg)
        {
            // The engine does not send us enough information to provide progress (i.e there is no upper bound), so we set it to 0, which will put it in
            // marquee mode.
            progress.AddMessage(strMsg, 0.0);
        }

        void IProgressMeter.SetParameters(int iMin, int iMax, int iIncrement)
        {
            // Logit does not support this functions.
        }

        void IProgressMeter.SetPosition(int iPosition, string strMsg)
        {
            // Positions arrive as percentages, so 45 becomes 0.45 of the progress range.
            progress.AddMessage(strMsg, (double)iPosition / 100.0);
        }

        void IProgressMeter.End()
        {
            // Logit does not support this functions.
        }

        #endregion

        private ILogitProgress progress;
    }

    /// <summary>
    /// Serves as both the data source and the settings source for the logit engine; Estimate fills
    /// its members before handing it to the engine.
    /// </summary>
    public class LogitModelEstimation : ILogitDataProvider, ILogitSettings
    {
        public static void Estimate(
            BRASATEC.MBC.Models.IModel model,
            IMBCProject project,
            BRASATEC.MBC.Utilities.IUtilityManager utilities,
            BRASATEC.Application.Licensing.ILicense license,
            long lBuildSize,
            ILogitProgress progress
            )
        {
            LogitModelEstimation estimation = new LogitModelEstimation();
            estimation.Project = project;
            estimation.Model = model;
            estimation.lstRespondents = new RespondentList(lBuildSize);

            // Get the list of variables.
            estimation.VariableLabels = BRASATEC.MBC.Build.Build.CreateVariableLabelList(estimation.Project.VariableInfo, estimation.Model).Select(s => s.StripReturns());
            estimation.NumVariables = estimation.VariableLabels.Count();

            // Get the variable groups.
            estimation.VariableGroups = BRASATEC.MBC.Build.Build.CreateVariableGroupList(estimation.Project.VariableInfo, estimation.Model);

            // Get the constraints
            estimation.Constraints = BRASATEC.MBC.Build.Build.CreateConstraintList(estimation.Project.VariableInfo, estimation.Model, estimation.Model.ConstraintInfo);

            // The build is kept in the Build field as well as in the using variable, so
            // respondents are read through the estimation object. It is disposed when this block
            // ends, after the engine has finished.
            using (Build.Build build = (estimation.Build = BRASATEC.MBC.Build.Build.Open(
                                                                     estimation.Project.DataInfo,
                                                                     estimation.Project.DemographicData,
                                                                     estimation.Project.TaskListInfo,
                                                                     estimation.Project.RespondentFilterInfo,
                                                                     estimation.Project.RespondentWeightInfo,
                                                                     null, //No alpha info
                                                                     estimation.Project.VariableInfo,
                                                                     estimation.Model,
                                                                     new LogitProgressAdapter(progress))))
            {
                // One running total per category of the dependent variable; each task's Y vector
                // is added position by position, weighted.
                double[] totalY = new double[project.VariableInfo.GetVariableCategoryCount(model.DependentVariable)];
                double totalWeightedRespondents = 0;
                double totalWeightedTasks = 0;
                BuildRespondent respondentInfo = estimation.Build.GetNextRespondent();
                int respondentsInRun = 0;
                // The license limit is truncated to int, and only respondents that have tasks
                // count toward it.
                int maxRespondentsInRun = (int)license.GetLimit("MaxRespondents");

                while (respondentInfo != null)
                {
                    // Respondents without tasks are skipped entirely: they add nothing to the
                    // totals, are not stored, and do not count toward the limit.
                    if (respondentInfo.Tasks != null && respondentInfo.Tasks.Length > 0)
                    {
                        // Weighted tasks grow by task count times weight; for example, 3 tasks at
                        // weight 1.5 add 4.5.
                        totalWeightedTasks += respondentInfo.Tasks.Length * respondentInfo.Weight;
                        foreach (BuildRespondent.Task tasks in respondentInfo.Tasks)
                        {
                            for (int iY = 0; iY < tasks.Y.Length; ++iY)
                            {
                                totalY[iY] += tasks.Y[iY] * respondentInfo.Weight;
                            }
                        }

                        totalWeightedRespondents += respondentInfo.Weight;

                        estimation.lstRespondents.Add(respondentInfo);
                        ++respondentsInRun;
                        // Once the licensed maximum is reached, reading stops, and later
                        // respondents in the build are left out of the run.
                        if (respondentsInRun >= maxRespondentsInRun)
                        {
                            break;
                        }
                    }

                    respondentInfo = estimation.Build.GetNextRespondent();
                }

                StringBuilder strb = new StringBuilder();
                strb.AppendLine("Run includes {0} respondents ({1} weighted).", respondentsInRun, totalWeightedRespondents.ToString("f2"));
                strb.AppendLine();
                // The average is weighted tasks over weighted respondents; for example, 450 over
                // 100 gives 4.5.
                strb.AppendLine("{0} tasks are included in this model, for a weighted average of {1} tasks per respondent.", totalWeightedTasks, (totalWeightedTasks / totalWeightedRespondents).ToString("f1") );
                strb.AppendLine();
                strb.AppendLine("Total number of choices in each response category:");
                strb.AppendLine("Category  Frequency  Percent");
                strb.AppendLine("-----------------------------------------------------");

                for (int iY = 0; iY < totalY.Length; ++iY)
                {
                    // Categories are numbered from 1; the percent is the category's weighted
                    // choices over weighted tasks, so 30 of 120 shows 25.00.
                    strb.AppendLine("{0,8}  {1,9}  {2,6}%", iY + 1, totalY[iY].ToString("f1"), (totalY[iY] / totalWeightedTasks * 100.0).ToString("f2"));
                }

                strb.AppendLine();
                strb.AppendLine();
                estimation.BuildReport = strb.ToString();

                // This check runs after the report text is built, so an empty run throws before
                // the engine is called and before any archive exists.
                if (respondentsInRun == 0)
                {
                    throw new Exception("There were no respondents included in the build.  Please check task filters, respondent filters, and conditional dependent variables.");
                }

                double[] utilities_ = null;
                string report = string.Empty;
                // The engine pulls respondents and settings from estimation, fills utilities_ and
                // report, and returns true on success; on false, nothing is archived.
                if (Logit.Logit.Estimate(estimation, 
                                         progress,
                                         ref utilities_,
                                         ref report
                                         ))
                {
                    // Create and archive
                    UtilityArchiveInfo properties = new UtilityArchiveInfo();
                    properties.Generator = "Logit";
                    // The project name is the project file name without its folder or extension.
                    properties.Project = Path.GetFileNameWithoutExtension(project.GetProjectFileName());
                    properties.DependentVariable = estimation.Model.DependentVariable;
                    // Created also supplies the timestamp in the archive name: day, abbreviated
                    // month, year, then hours and minutes.
                    properties.Created = DateTime.Now;

                    // Create the utility file name
                    string strArchiveName = string.Format("{0} (Logit) {1}", project.VariableInfo.GetVariableLabel(model.DependentVariable), properties.Created.ToString("dMMMyyyy HHmm"));

                    // Remove all illegal filename characters.
                    strArchiveName = new string(strArchiveName.Where(c => Path.GetInvalidFileNameChars().Contains(c) == false && Path.GetInvalidPathChars().Contains(c) == false).ToArray());

                    // Make sure it's unique
                    strArchiveName = utilities.RequestUniqueArchiveLabel(strArchiveName);

                    // Create it
                    using (BRASATECArchive archive = utilities.CreateArchive(strArchiveName))
                    {
                        // Add in a file stating the archive properties...
                        archive.AddFile(utilities.DefaultProjectIDFile, properties.ToString(), Encoding.UTF8);

                        // Add in the model.
                        archive.AddFile(utilities.DefaultSettingsFile, model.SerializeModel(), Encoding.UTF8);

                        // Add in the utilities
                        StringBuilder sb = new StringBuilder();
                        // The utilities file has two lines: a CSV header of variable labels, then
                        // the estimated values. The values are written in invariant culture and
                        // joined by its list separator, a comma, so the file reads the same under
                        // any locale.
                        sb.AppendLine(CSVFile.FormatLine(estimation.VariableLabels, System.Globalization.CultureInfo.InvariantCulture, true));
                        sb.AppendLine(String.Join(System.Globalization.CultureInfo.InvariantCulture.TextInfo.ListSeparator,
                                                        utilities_.Select(d => d.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                                     );
                        archive.AddFile(utilities.DefaultUtilitiesFile, sb.ToString(), Encoding.UTF8);

                        // The report text returned by the engine is stored as its own file.
                        archive.AddFile("report.txt", report, Encoding.UTF8);

                        // Reuses the builder for the filters file: the task summary, the
                        // respondent filter summary, and an optional weighting line.
                        sb.Clear();
                        sb.AppendLine(estimation.Project.TaskListInfo.GetSummary(true));
                        sb.AppendLine(estimation.Project.RespondentFilterInfo.GetFilterSummary(true, estimation.Project.DemographicData));
                        // The weighting line is added only when the weighting variable id is not
                        // 0.
                        if (estimation.Project.RespondentWeightInfo.GetRespondentWeightingVariable() != 0)
                        {
                            sb.AppendLine("Respondent weighting variable: {0}", estimation.Project.VariableInfo.GetVariableLabel(estimation.Project.RespondentWeightInfo.GetRespondentWeightingVariable()));
                        }

                        archive.AddFile("filters.txt", sb.ToString(), Encoding.UTF8);

                        // Files are committed by Save inside the using block, before the archive
                        // is disposed.
                        archive.Save();
                    }

                    // Update the archive list...
                    utilities.UpdateStatus();
                }
            }
        }

        #region ILogitSettings Members

        /// <summary>
        /// Each setting is read from the model on every access, so the engine sees the model's
        /// current logit settings.
        /// </summary>
        public double StepValue { get { return Model.LogitSettings.StepValue; } }
        public int MaxIterations { get { return Model.LogitSettings.MaxIterations; } }
        public double ConvergenceLimit { get { return Model.LogitSettings.ConvergenceLimit; } }
        public bool UseRespondentWeights { get { return Model.LogitSettings.UseRespondentWeights; } }

        #endregion

        #region IBuildDataProvider Members

        /// <summary>
        /// Constraints, labels, the variable count and groups are all set once in Estimate, before
        /// the build opens.
        /// </summary>
        public int[][] Constraints { get; private set; }

        public string BuildReport{ get; private set; }

        public IEnumerable<string> VariableLabels { get; private set; }

        public int NumVariables { get; private set; }

        public int[] VariableGroups { get; private set; }

        /// <summary>
        /// Counts only the respondents kept by the build loop, which excludes those without tasks
        /// and any past the license limit.
        /// </summary>
        public int NumRespondents { get{ return lstRespondents.Count; } }

        public BuildRespondent GetRespondent(int idx)
        {
            // Indexes run from 0 to NumRespondents - 1, in the order respondents were read from
            // the build.
            return lstRespondents[idx];
        }

        #endregion

        private IMBCProject Project;
        private BRASATEC.MBC.Models.IModel Model;
        private Build.Build Build;
        private RespondentList lstRespondents;
    }
}
