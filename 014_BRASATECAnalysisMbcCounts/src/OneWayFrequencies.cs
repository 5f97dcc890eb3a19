/*
 * Counts how often each category of every categorical variable is chosen across respondents'
 * choice tasks, then writes those counts as a one-way frequencies report. Run works in two passes.
 * The first pass reads the data file and can filter and weight respondents through the
 * demographics file, building a weighted frequency row per variable along with respondent and task
 * totals. The second pass writes a block of totals to the report grid, followed by one category
 * table per non-continuous variable. A cancel through the progress meter ends the run quietly,
 * while every other failure propagates. The finally block closes the report only if writing began,
 * and it always ends the progress meter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Data.RespondentFilterInfo;
using BRASATEC.Desktop.Data.RespondentWeightInfo;
using BRASATEC.Shared.ReportGrid.Abstractions;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Licensing.LicenseManager;
using BRASATEC.Desktop.Legacy.Progress;

namespace BRASATEC.Analysis.Mbc.Counts
{
    /// <summary>
    /// Holds no state; all work happens inside the static Run method.
    /// </summary>
    public class OneWayFrequencies
    {
        /// <summary>
        /// respfilter may be null, which means no filter is applied. precision sets the decimal
        /// places for the average, the weighted respondent count, the frequencies and the
        /// percentages. Validation failures throw Exception to the caller once the finally block
        /// has run.
        /// </summary>
        public static void Run(ILicenseManager licenseManager, IData data, IDemographicData demographics, IVariableInfo varinfo, ITaskListInfo tasklist, IRespondentFilterInfo respfilter, IRespondentWeightInfo respweights, IReportGrid reportgrid, int precision, IApplicationSettings appsettings, IProgressMeter progress)
        {
            // Stays false through the counting pass, so an error or cancel there never calls
            // FinishedWriting on a grid that was never begun.
            bool reportStarted = false;
            try
            {
                progress.EnableCancel(true);
                // While reading, the total number of respondents is unknown, so only textual
                // progress is shown. The bar is switched on later for the reporting pass, where
                // the step count is the number of variables.
                progress.EnableVisualProgress(false);
                progress.Begin();
                int variableCount = varinfo.VariableCount;
                // Continuous variables get a null row and are skipped both when counting and when
                // reporting, so their row is never indexed.
                double[][] frequencies = new double[variableCount][];
                for (int variable = 0; variable < variableCount; variable++)
                {
                    if (varinfo.GetVariableType(variable) == MbcVariableType.IndependentContinuous)
                    {
                        frequencies[variable] = null;
                    }
                    else
                    {
                        // Holds one slot per category; 1-based category values from the data map
                        // to slot value - 1.
                        frequencies[variable] = new double[varinfo.GetVariableCategoryCount(variable)];
                    }
                }
                // The unweighted counts feed the header rows and the average, and the weighted
                // task count is the denominator for every percentage.
                int respondentCount = 0;
                double weightedRespondentCount = 0;
                int taskCount = 0;
                double weightedTaskCount = 0;
                // The data file is disposed when counting ends, before any report output is
                // written.
                using (Desktop.Data.Mbc.Core.IDataFile dataFile = data.OpenDataFile())
                {
                    if (demographics.IsDemographicDataAvailable)
                    {
                        // Demographics are loaded once, before any respondent is read, and this
                        // load cannot be cancelled.
                        demographics.ReadDemographicFile(CancellationToken.None);
                        // A filter variable numbered above the demographic label count throws.
                        // With 5 labels, a filter on 5 passes and a filter on 6 throws.
                        if (respfilter != null && respfilter.Enabled && respfilter.FilterVariables.Where(f => f > demographics.DemographicLabels.Count()).Count() > 0)
                        {
                            throw new Exception("A respondent filter is defined for a demographic variable that does not exist in the file.");
                        }
                    }
                    Desktop.Data.Mbc.Core.Respondent respondent = new Desktop.Data.Mbc.Core.Respondent();
                    // Only respondents that pass the filter count toward this limit, because
                    // filtered respondents leave the loop before respondentCount is incremented.
                    int maxRespondents = licenseManager.GetLicenseLimit(ProductCode.MBC, LicenseComponent.Respondents);
                    while (dataFile.ReadNextRespondent(out respondent))
                    {
                        // Without demographics every respondent weighs 1, so the weighted totals
                        // equal the unweighted ones.
                        double weight = 1;
                        if (demographics.IsDemographicDataAvailable)
                        {
                            double[] demographicValues;
                            // Every respondent in the data file must appear in the demographics
                            // file, or the whole run fails.
                            if (!demographics.GetRespondent(respondent.RespondentID, out demographicValues))
                            {
                                throw new Exception(string.Format("A respondent ({0}) could not be located in the demographics file.", respondent.RespondentID));
                            }
                            if (respfilter != null && !respfilter.IsQualified(demographicValues))
                            {
                                // A skipped respondent also skips the progress step, the cancel
                                // check and the license check below.
                                continue;
                            }
                            // The weight is added once per included task and once per counted
                            // cell, so a respondent with weight 2 counts double in every total and
                            // frequency.
                            weight = respweights.GetRespondentWeight(demographicValues);
                        }
                        respondentCount++;
                        weightedRespondentCount += weight;
                        progress.IncrementPosition(string.Format("Reading respondent {0}...", respondent.RespondentID));
                        // Tasks are matched to the task list by their position in the respondent's
                        // task array.
                        for (int taskIndex = 0; taskIndex < respondent.Tasks.Length; taskIndex++)
                        {
                            if (tasklist.GetIncludeTask(taskIndex))
                            {
                                taskCount++;
                                weightedTaskCount += weight;
                                // This check runs only for included tasks; an excluded task with
                                // the wrong shape passes unnoticed.
                                if (respondent.Tasks[taskIndex].Variables.Length != variableCount)
                                {
                                    throw new Exception("The data file has a different number of variables than the project has defined.");
                                }
                                for (int variableIndex = 0; variableIndex < variableCount; variableIndex++)
                                {
                                    // Cells holding double.Epsilon are skipped as a sentinel, and
                                    // continuous variables are skipped because their frequency row
                                    // is null.
                                    if (respondent.Tasks[taskIndex].Variables[variableIndex] != double.Epsilon && varinfo.GetVariableType(variableIndex) != MbcVariableType.IndependentContinuous)
                                    {
                                        // A categorical value such as 2.5 aborts the run, since it
                                        // cannot map to a category slot.
                                        if (respondent.Tasks[taskIndex].Variables[variableIndex] % 1 != 0)
                                        {
                                            throw new Exception("The data file has a non-integer value in a categorical variable.");
                                        }
                                        // A variable with a dependency is tallied only when, in
                                        // the same task, the other variable's zero-based category
                                        // is in the allowed list. If the allowed list is {0, 2}, a
                                        // value of 3 in that variable maps to 2 and is counted,
                                        // while a value of 2 maps to 1 and is skipped.
                                        if (varinfo.DoesDependencyExist(variableIndex))
                                        {
                                            int dependentVariable = -1;
                                            int[] dependentCategories = null;
                                            varinfo.GetDependency(variableIndex, ref dependentVariable, ref dependentCategories);
                                            if (!dependentCategories.Contains(Convert.ToInt32(respondent.Tasks[taskIndex].Variables[dependentVariable]) - 1))
                                            {
                                                // This skips only the current variable; the task's
                                                // other variables are still tallied.
                                                continue;
                                            }
                                        }
                                        // The value must lie between 1 and the category count; for
                                        // example, value 3 goes into slot 2.
                                        int categoryIndex = Convert.ToInt32(respondent.Tasks[taskIndex].Variables[variableIndex]) - 1;
                                        frequencies[variableIndex][categoryIndex] += weight;
                                    }
                                }
                            }
                        }
                        // Cancel is polled once per included respondent, after all of its tasks
                        // are tallied.
                        if (progress.CheckForCancel())
                        {
                            throw new OperationCanceledException();
                        }
                        // The respondent that reaches the limit is tallied before reading stops;
                        // with a limit of 250, the 250th included respondent is counted and then
                        // the loop ends.
                        if (respondentCount >= maxRespondents)
                        {
                            break;
                        }
                    }
                }
                // These checks run before the report begins, so the grid stays empty on failure,
                // and a non-zero respondentCount makes the average below safe to compute.
                if (respondentCount == 0)
                {
                    throw new Exception("There were no included respondents.  Please check the respondent filter and the data file.");
                }
                if (taskCount == 0)
                {
                    throw new Exception("There were no tasks for any respondent.  Please check the task filter and the data file.");
                }
                // Set before BeginWriting, so FinishedWriting is still called if BeginWriting
                // itself throws.
                reportStarted = true;
                reportgrid.BeginWriting(true, "One Way Frequencies");
                reportgrid.Write("Frequencies for All Variables", ReportGridContentType.Text, (int?)null, ReportGridAlignment.NotSet, ReportGridCellStyles.Normal, (int?)null, ReportGridFontStyles.Bold, (Color?)null, (Color?)null);
                reportgrid.LineFeed(2);
                // Each header row is a bordered label cell followed by a right-aligned value cell,
                // ended by LineFeed.
                reportgrid.Write("Respondents Included", ReportGridContentType.Text, (int?)null, ReportGridAlignment.NotSet, ReportGridCellStyles.FinalBorder, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                reportgrid.Write(respondentCount, ReportGridContentType.Text, (int?)null, ReportGridAlignment.Right, ReportGridCellStyles.Border, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                reportgrid.LineFeed(1);
                reportgrid.Write("Total Number of Choice Tasks", ReportGridContentType.Text, (int?)null, ReportGridAlignment.NotSet, ReportGridCellStyles.FinalBorder, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                reportgrid.Write(taskCount, ReportGridContentType.Text, (int?)null, ReportGridAlignment.Right, ReportGridCellStyles.Border, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                reportgrid.LineFeed(1);
                reportgrid.Write("Average Number of Choice Tasks per Respondent", ReportGridContentType.Text, (int?)null, ReportGridAlignment.NotSet, ReportGridCellStyles.FinalBorder, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                // For example, 120 included tasks over 10 respondents gives an average of 12.
                double averageTasks = (double)taskCount / (double)respondentCount;
                reportgrid.Write(averageTasks, ReportGridContentType.Text, new int?(precision), ReportGridAlignment.Right, ReportGridCellStyles.Border, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                reportgrid.LineFeed(1);
                reportgrid.Write("Tasks Included", ReportGridContentType.Text, (int?)null, ReportGridAlignment.NotSet, ReportGridCellStyles.FinalBorder, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                bool allTasksIncluded = true;
                StringBuilder includedTasks = new StringBuilder();
                // Task numbers are shown 1-based and come from the task list, not from the data
                // file.
                for (int task = 0; task < tasklist.GetTaskCount(); task++)
                {
                    if (tasklist.GetIncludeTask(task))
                    {
                        // Every number is prefixed with ", ", so tasks 1 and 3 build ", 1, 3".
                        includedTasks.AppendFormat(", {0}", (task + 1));
                    }
                    else
                    {
                        allTasksIncluded = false;
                    }
                }
                // Drops the separator in front of the first number, so ", 1, 3" becomes "1, 3".
                includedTasks.Remove(0, 2);
                // The built list is shown only when at least one task was excluded; otherwise
                // "All" replaces it.
                if (!allTasksIncluded)
                {
                    reportgrid.Write(includedTasks.ToString(), ReportGridContentType.Text, (int?)null, ReportGridAlignment.Right, ReportGridCellStyles.Border, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                }
                else
                {
                    reportgrid.Write("All", ReportGridContentType.Text, (int?)null, ReportGridAlignment.Right, ReportGridCellStyles.Border, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                }
                reportgrid.LineFeed(1);
                reportgrid.Write("Respondents Weighted by", ReportGridContentType.Text, (int?)null, ReportGridAlignment.NotSet, ReportGridCellStyles.FinalBorder, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                string weightingLabel = "None";
                int weightingVariable = respweights.WeightingVariable;
                // A value of 0 means no weighting; any other value is 1-based, so 3 reads the
                // label at index 2.
                if (weightingVariable != 0)
                {
                    weightingLabel = demographics.GetDemographicLabel(weightingVariable - 1);
                }
                reportgrid.Write(weightingLabel, ReportGridContentType.Text, (int?)null, ReportGridAlignment.Right, ReportGridCellStyles.Border, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                reportgrid.LineFeed(1);
                reportgrid.Write("Weighted Respondents", ReportGridContentType.Text, (int?)null, ReportGridAlignment.NotSet, ReportGridCellStyles.FinalBorder, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                reportgrid.Write(weightedRespondentCount, ReportGridContentType.Text, new int?(precision), ReportGridAlignment.Right, ReportGridCellStyles.Border, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                reportgrid.LineFeed(2);
                progress.EnableVisualProgress(true);
                // The bar runs from 0 to the variable count in steps of 1, and it advances once
                // for every variable, continuous ones included, so it reaches the end.
                progress.SetParameters(0, variableCount, 1);
                progress.SetPosition(0, "");
                for (int reportVariable = 0; reportVariable < variableCount; reportVariable++)
                {
                    progress.IncrementPosition(string.Format("Generating report for {0}...", varinfo.GetVariableLabel(reportVariable)));
                    if (varinfo.GetVariableType(reportVariable) != MbcVariableType.IndependentContinuous)
                    {
                        reportgrid.Write(string.Format("Summary Frequencies for {0}", varinfo.GetVariableLabel(reportVariable)), ReportGridContentType.Text, (int?)null, ReportGridAlignment.NotSet, ReportGridCellStyles.Border, (int?)null, ReportGridFontStyles.Bold, (Color?)null, (Color?)null);
                        reportgrid.LineFeed(1);
                        reportgrid.Write("Category", ReportGridContentType.Text, (int?)null, ReportGridAlignment.NotSet, ReportGridCellStyles.Border | ReportGridCellStyles.OutlineBorder, (int?)null, ReportGridFontStyles.Bold, (Color?)null, (Color?)null);
                        reportgrid.Write("Value", ReportGridContentType.Text, (int?)null, ReportGridAlignment.NotSet, ReportGridCellStyles.Border | ReportGridCellStyles.OutlineBorder, (int?)null, ReportGridFontStyles.Bold, (Color?)null, (Color?)null);
                        reportgrid.Write("Frequency", ReportGridContentType.Text, (int?)null, ReportGridAlignment.NotSet, ReportGridCellStyles.Border | ReportGridCellStyles.OutlineBorder, (int?)null, ReportGridFontStyles.Bold, (Color?)null, (Color?)null);
                        reportgrid.Write("Percentage", ReportGridContentType.Text, (int?)null, ReportGridAlignment.NotSet, ReportGridCellStyles.Border | ReportGridCellStyles.OutlineBorder, (int?)null, ReportGridFontStyles.Bold, (Color?)null, (Color?)null);
                        reportgrid.LineFeed(1);
                        // categoryCount is read once in the loop initializer and bounds every row
                        // of this table.
                        for (int categoryCount = varinfo.GetVariableCategoryCount(reportVariable), category = 0; category < categoryCount; category++)
                        {
                            // For dependent variables, off-state categories are left out of the
                            // table. All categories of other types are listed.
                            if (varinfo.GetVariableType(reportVariable) != MbcVariableType.Dependent || !varinfo.GetVariableCategoryOffstate(reportVariable, category))
                            {
                                // Each row holds four cells, in the order of the header above:
                                // label, value, frequency and percentage.
                                reportgrid.Write(varinfo.GetVariableCategoryLabel(reportVariable, category), ReportGridContentType.Text, (int?)null, ReportGridAlignment.NotSet, ReportGridCellStyles.Border, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                                // Dependent variables have no category value to show.
                                if (varinfo.GetVariableType(reportVariable) == MbcVariableType.Dependent)
                                {
                                    reportgrid.Write("N/A", ReportGridContentType.Text, (int?)null, ReportGridAlignment.Right, ReportGridCellStyles.Normal, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                                }
                                else
                                {
                                    reportgrid.Write(varinfo.GetVariableCategoryValue(reportVariable, category), ReportGridContentType.Text, (int?)null, ReportGridAlignment.Right, ReportGridCellStyles.Normal, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                                }
                                reportgrid.Write(frequencies[reportVariable][category], ReportGridContentType.Text, new int?(precision), ReportGridAlignment.Right, ReportGridCellStyles.Normal, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                                // This is the weighted frequency divided by the weighted task
                                // count; 30 out of 120 weighted tasks gives 25. Percentages for
                                // one variable can total less than 100 when sentinel cells,
                                // dependencies or hidden off-state rows leave tasks out.
                                double percentage = frequencies[reportVariable][category] / weightedTaskCount * 100;
                                reportgrid.Write(percentage, ReportGridContentType.Text, new int?(precision), ReportGridAlignment.Right, ReportGridCellStyles.Normal, (int?)null, ReportGridFontStyles.Regular, (Color?)null, (Color?)null);
                                reportgrid.LineFeed(1);
                            }
                        }
                        reportgrid.LineFeed(1);
                        // During reporting, cancel is checked after each categorical variable's
                        // table is written.
                        if (progress.CheckForCancel())
                        {
                            throw new OperationCanceledException();
                        }
                    }
                }
                return;
            }
            catch (OperationCanceledException)
            {
                // A cancel returns normally, and the finally block then closes whatever part of
                // the report was already written.
                return;
            }
            finally
            {
                if (reportStarted)
                {
                    reportgrid.FinishedWriting();
                }
                // Runs on every exit path, including exceptions that propagate to the caller.
                progress.End();
            }
        }
    }
}
