/*
 * Builds a one-way frequency report in two passes. The first pass reads respondents from the data
 * file up to a license limit and keeps those that pass the optional demographic filter. For each
 * included task, it adds each kept respondent's weight to a per-category total for every non-real
 * variable. The second pass writes a summary block to the report grid, then one frequency table
 * per non-real variable, dividing each total by the weighted task count to get percentages. A user
 * cancel ends the run quietly. The finally block closes the grid if writing began and always ends
 * the progress meter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using BRASATEC.Data;
using BRASATEC.Data.MBC;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Analysis;

namespace BRASATEC.MBC.Counts
{
    /// <summary>
    /// Stateless: everything lives in locals of Run, so separate calls share nothing.
    /// </summary>
    public class OneWayFrequencies
    {
        /// <summary>
        /// Of the arguments, only respfilter is checked for null; the rest are called without
        /// checks. Any exception other than a cancel reaches the caller after the finally block has
        /// run.
        /// </summary>
        public static void Run(
            ILicense license,
            IData data,
            IDemographicData demographics,
            IVariableInfo varinfo,
            ITaskListInfo tasklist,
            IRespondentFilterInfo respfilter,
            IRespondentWeightInfo respweights,
            IReportGrid reportgrid,
            IApplicationSettings appsettings,
            IProgressMeter progress)
        {
            // Set just before the grid starts being written, so the finally block calls
            // FinishedWriting only when BeginWriting was reached, not when the run fails or is
            // cancelled during reading.
            bool WriteStarted = false;

            try
            {
                // Enable progress indicator cancellation
                progress.EnableCancel(true);

                // Disable visual progress while reading the file
                progress.EnableVisualProgress(false);

                // Initialize progress indicator
                progress.Begin();

                // Every included task in the data file must carry exactly this many variable
                // values; the check inside the task loop throws otherwise.
                int c_variables = varinfo.VariableCount;

                // Setup stores
                double[][] dis_choices = new double[c_variables][];

                // Each categorical variable gets one weighted total per category, indexed from
                // zero. Real variables get no array because they are never counted, and the report
                // loop skips them, so their null entries are never read.
                for (int i_variable = 0; i_variable < c_variables; i_variable++)
                {
                    if (varinfo.GetVariableType(i_variable) == VariableType.Real)
                        dis_choices[i_variable] = null;
                    else
                        dis_choices[i_variable] =
                            new double[varinfo.GetVariableCategoryCount(i_variable)];
                }

                // The plain counters feed the respondent and task lines of the summary. The
                // weighted ones hold sums of respondent weights, and weighted_choices is the
                // divisor for every percentage.
                int c_includedrespondents = 0;
                double weighted_respondents = 0;
                int c_choices = 0;
                double weighted_choices = 0;

                // Read through the data file
                using (IDataFile inputfile = data.OpenDataFile())
                {
                    // The demographic file is loaded before any respondent is read, because each
                    // respondent's filter status and weight are looked up in it by respondent ID.
                    if (demographics.IsDemographicDataAvailable)
                    {
                        // If we have a demographics file, read it into memory
                        demographics.ReadDemographicFile(progress);

                        // Test for presence of qualification variable in file
                        if (respfilter != null && respfilter.Enabled)
                        {
                            // Filter variable numbers are compared with the label count, and only
                            // those above it are rejected, so a number equal to the count passes:
                            // with 5 labels, 5 is accepted and 6 throws.
                            var qfilters =
                                from f in respfilter.FilterVariables
                                where f > demographics.DemographicLabels.Count()
                                select f;

                            if (qfilters.Count() > 0)
                                throw new Exception("A respondent filter is defined for a demographic variable that does not exist in the file.");
                        }
                    }

                    // Get an empty grid to fill up with data
                    Respondent respondent = new Respondent();

                    // Look up the maximum number of respondents we'll read
                    int max_respondents = license.GetLimit("MaxRespondents");

                    // Reading goes one respondent at a time and ends when the file has no more
                    // respondents or when the license limit below is reached.
                    while (inputfile.ReadNextRespondent(out respondent))
                    {
                        // Determine qualification status and, if
                        //  qualified, the weight to use
                        double respondent_weight = 1.0;
                        // Without demographic data, every respondent weighs 1.0 and none is
                        // filtered, so the weighted figures equal the plain counts.
                        if (demographics.IsDemographicDataAvailable)
                        {
                            double[] demogs = null;
                            // A respondent missing from the demographic file aborts the whole run
                            // rather than being skipped.
                            if (!demographics.GetRespondent(
                                respondent.RespondentID, out demogs))
                                throw new Exception(
                                    String.Format(
                                        "A respondent ({0}) could not be located in the demographics file.",
                                        respondent.RespondentID));

                            // Filtered-out respondents leave here before being counted, shown on
                            // the progress meter, or checked for cancel and the license limit. As
                            // a result, they use up none of that limit.
                            if (respfilter != null && !respfilter.IsQualified(demogs))
                                continue;

                            // Calculate weight
                            respondent_weight =
                            respweights.GetRespondentWeight(demogs);
                        }

                        // If processed, regardless of respondent weight,
                        // count in absolute number of respondents
                        c_includedrespondents++;

                        // Sum of the weights of included respondents, shown as Weighted
                        // Respondents in the summary.
                        weighted_respondents += respondent_weight;

                        progress.IncrementPosition(
                            String.Format(
                                "Reading respondent {0}...",
                                respondent.RespondentID));

                        // For each task ...
                        for (int i_task = 0;
                             i_task < respondent.Tasks.Length;
                             i_task++)
                        {
                            // ... see if the task was included
                            if (tasklist.GetIncludeTask(i_task))
                            {
                                // Each included task counts once, however many of its variables
                                // are later skipped. The percentages for one variable can
                                // therefore add up to less than 100 when some of its values were
                                // skipped.
                                c_choices++;
                                weighted_choices += respondent_weight;

                                // Integrity check
                                if (respondent.Tasks[i_task].Variables.Length
                                    != c_variables)
                                    throw new Exception(
                                        "The data file has a different " +
                                        "number of variables than the " +
                                        "project has defined.");

                                // The continue under the dependency check moves on to the next
                                // variable of the same task, not to the next task.
                                for (int i_var = 0;
                                    i_var < c_variables;
                                    i_var++)
                                    // Special case - we don't count
                                    // variables that have a value of
                                    // double.Epsilon in the data file
                                    // as a result of a dependency check
                                    // in the processing of the file.
                                    if (respondent.Tasks[i_task].Variables[i_var] !=
                                        double.Epsilon)
                                    {
                                        // Regular cases - we don't deal
                                        // with Real valued variables
                                        if (varinfo.GetVariableType(i_var)
                                            != VariableType.Real)
                                        {
                                            // ... update the discrete choice
                                            // market frequencies
                                            //
                                            // Integrity check
                                            if ((respondent.Tasks[i_task].Variables[i_var]
                                                % 1.0) != 0.0)
                                                throw new Exception(
                                                    "The data file has a non-integer " +
                                                    "value in a categorical variable.");

                                            // Check to see if this is a
                                            // dependent variable and skip
                                            // the increment if its
                                            // dependency didn't match
                                            if (varinfo.DoesDependencyExist(i_var))
                                            {
                                                // GetDependency fills in the index of the variable
                                                // this one depends on, and the zero-based categories
                                                // of that variable under which this one is counted.
                                                int i_depvar = -1;
                                                int[] depcategories = null;
                                                varinfo.GetDependency(
                                                    i_var,
                                                    ref i_depvar,
                                                    ref depcategories);

                                                // The dependency variable's stored code is made
                                                // zero-based before the lookup. With depcategories
                                                // {0, 2}, a stored 3 gives 2 and the value is
                                                // counted, while a stored 2 gives 1 and the value is
                                                // skipped.
                                                if (!depcategories.Contains(
                                                    Convert.ToInt32(
                                                        respondent.Tasks[i_task].Variables[i_depvar])-1))
                                                    // Do not count this variable for this task
                                                    continue;
                                            }

                                            // Stored category codes start at 1, so code 3 adds to
                                            // slot 2; codes are expected to lie between 1 and the
                                            // variable's category count.
                                            int i_value = Convert.ToInt32(
                                                respondent.Tasks[i_task].Variables[i_var])-1;

                                            // Adding the weight rather than 1 makes each total a
                                            // weighted frequency, which may be fractional.
                                            dis_choices[i_var][i_value] += respondent_weight;
                                        }
                                    } // if value not eps
                            } // if task included
                        } // each task

                        // Cancel is polled once per counted respondent, after its tasks are added;
                        // the catch below turns the exception into a silent return.
                        if (progress.CheckForCancel())
                            throw new OperationCanceledException();

                        // The limit counts included respondents only. With a limit of 100, the
                        // loop stops right after the 100th respondent that passes the filter, even
                        // if the file has more.
                        if (c_includedrespondents >= max_respondents)
                            break;
                    } // read while
                } // using

                // Integrity check
                if (c_includedrespondents == 0)
                    throw new Exception(
                        "There were no included respondents.  Please check the " +
                        "respondent filter and the data file.");
                // Both checks run before anything is written, and together they keep the average
                // below from dividing by zero.
                if (c_choices == 0)
                    throw new Exception(
                        "There were no tasks for any respondent.  Please check the " +
                        "task filter and the data file.");

                // The flag is raised before BeginWriting, so FinishedWriting is paired with it on
                // every path out, including a cancel during writing.
                WriteStarted = true;
                reportgrid.BeginWriting(true, "One Way Frequencies");

                // Title
                reportgrid.Write(
                    "Frequencies for All Variables",
                    StringAlignment.Near,
                    FontStyle.Bold,
                    ReportGridCellStyles.None);
                reportgrid.LineFeed(2);

                // Respondents Included
                reportgrid.Write(
                    "Respondents Included",
                    StringAlignment.Near,
                    FontStyle.Regular,
                    ReportGridCellStyles.UseHeaderLineLleft);
                reportgrid.Write(
                    c_includedrespondents,
                    StringAlignment.Far,
                    FontStyle.Regular,
                    ReportGridCellStyles.UseHeaderLineRight);
                reportgrid.LineFeed(1);

                // Total choices
                reportgrid.Write(
                    "Total Number of Choice Tasks",
                    StringAlignment.Near,
                    FontStyle.Regular,
                    ReportGridCellStyles.UseHeaderLineLleft);
                reportgrid.Write(
                    c_choices,
                    StringAlignment.Far,
                    FontStyle.Regular,
                    ReportGridCellStyles.UseHeaderLineRight);
                reportgrid.LineFeed(1);

                // Average choices per respondent
                reportgrid.Write(
                    "Average Number of Choice Tasks per Respondent",
                    StringAlignment.Near,
                    FontStyle.Regular,
                    ReportGridCellStyles.UseHeaderLineLleft);
                // Average over included respondents: 300 included tasks over 25 respondents gives
                // 12.0. Both counts are unweighted.
                double averageChoicesPerRespondent =
                    (double)c_choices /
                    (double)c_includedrespondents;
                reportgrid.Write(
                    averageChoicesPerRespondent,
                    StringAlignment.Far,
                    FontStyle.Regular,
                    ReportGridCellStyles.UseHeaderLineRight);
                reportgrid.LineFeed(1);

                // Tasks included
                reportgrid.Write(
                    "Tasks Included",
                    StringAlignment.Near,
                    FontStyle.Regular,
                    ReportGridCellStyles.UseHeaderLineLleft);
                bool tasks_all_were_included = true;
                StringBuilder tasks_included = new StringBuilder();
                // The loop walks the task list's own count rather than the tasks a respondent
                // carries in the data file.
                for (int i_task = 0;
                     i_task < tasklist.GetTaskCount();
                     i_task++)
                {
                    if (tasklist.GetIncludeTask(i_task))
                        tasks_included.AppendFormat(
                            ", {0}",
                            i_task + 1);
                    else
                        tasks_all_were_included = false;
                }
                // Every entry was written with a leading comma and space, and the first two
                // characters are cut here. With tasks 1, 2 and 4 of 5 included, ", 1, 2, 4"
                // becomes "1, 2, 4".
                tasks_included.Remove(0, 2);
                // When every task in the list is included, the word All replaces the number list.
                if (!tasks_all_were_included)
                    reportgrid.Write(
                        tasks_included.ToString(),
                        StringAlignment.Far,
                        FontStyle.Regular,
                        ReportGridCellStyles.UseHeaderLineRight);
                else
                    reportgrid.Write(
                        "All",
                        StringAlignment.Far,
                        FontStyle.Regular,
                        ReportGridCellStyles.UseHeaderLineRight);
                reportgrid.LineFeed(1);

                // Weighting variable
                reportgrid.Write(
                    "Respondents Weighted by",
                    StringAlignment.Near,
                    FontStyle.Regular,
                    ReportGridCellStyles.UseHeaderLineLleft);
                string weighting_var_name = "None";
                int i_weighting_var =
                    respweights.GetRespondentWeightingVariable();
                // A weighting variable of 0 means none. Other values are numbered from 1, so
                // variable 3 is shown with the demographic label at index 2.
                if (i_weighting_var != 0)
                    weighting_var_name = demographics.GetDemographicLabel(i_weighting_var - 1);
                reportgrid.Write(
                    weighting_var_name,
                    StringAlignment.Far,
                    FontStyle.Regular,
                    ReportGridCellStyles.UseHeaderLineRight);
                reportgrid.LineFeed(1);

                // Weighted respondents
                reportgrid.Write(
                    "Weighted Respondents",
                    StringAlignment.Near,
                    FontStyle.Regular,
                    ReportGridCellStyles.UseHeaderLineLleft);
                reportgrid.Write(
                    weighted_respondents,
                    StringAlignment.Far,
                    FontStyle.Regular,
                    ReportGridCellStyles.UseHeaderLineRight);
                reportgrid.LineFeed(2);

                // Visual progress, off while reading, now runs from 0 and advances one step per
                // variable, including the real variables that are then skipped.
                progress.EnableVisualProgress(true);
                progress.SetParameters(0, c_variables, 1);
                progress.SetPosition(0, "");
                for (int i_variable = 0;
                     i_variable < c_variables;
                     i_variable++)
                {
                    progress.IncrementPosition(
                        String.Format(
                        "Generating report for {0}...",
                        varinfo.GetVariableLabel(i_variable)));

                    // Real variables have no totals, because their dis_choices entry is null, so
                    // they get no table.
                    if (varinfo.GetVariableType(i_variable)
                        == VariableType.Real)
                    {
                        // Just skip real variables
                        continue;
                    }

                    // Title
                    reportgrid.Write(
                        String.Format(
                        "Summary Frequencies for {0}",
                        varinfo.GetVariableLabel(i_variable)),
                        StringAlignment.Near,
                        FontStyle.Bold,
                        ReportGridCellStyles.UseHeaderLineRight);
                    reportgrid.LineFeed(1);

                    // Column headers
                    reportgrid.Write(
                        "Category",
                        StringAlignment.Near,
                        FontStyle.Bold,
                        ReportGridCellStyles.UseHeaderLineBottom | ReportGridCellStyles.UseHeaderLineRight);
                    reportgrid.Write(
                        "Value",
                        StringAlignment.Near,
                        FontStyle.Bold,
                        ReportGridCellStyles.UseHeaderLineBottom | ReportGridCellStyles.UseHeaderLineRight);
                    reportgrid.Write(
                        "Frequency",
                        StringAlignment.Near,
                        FontStyle.Bold,
                        ReportGridCellStyles.UseHeaderLineBottom | ReportGridCellStyles.UseHeaderLineRight);
                    reportgrid.Write(
                        "Percentage",
                        StringAlignment.Near,
                        FontStyle.Bold,
                        ReportGridCellStyles.UseHeaderLineBottom | ReportGridCellStyles.UseHeaderLineRight);
                    reportgrid.LineFeed(1);

                    int c_categories =
                        varinfo.GetVariableCategoryCount(
                        i_variable);
                    // Rows follow the category order of the variable definition. For best-worst
                    // off-state variables, off-state categories get no row.
                    for (int i_category = 0;
                         i_category < c_categories;
                         i_category++)
                    {
                        // Skip print off-states
                        if (varinfo.GetVariableType(i_variable)
                            == VariableType.BestWorstOffState &&
                            varinfo.GetVariableCategoryOffstate(i_variable, i_category))
                            continue;

                        reportgrid.Write(
                            varinfo.GetVariableCategoryLabel(
                            i_variable,
                            i_category),
                            StringAlignment.Near,
                            FontStyle.Regular,
                            ReportGridCellStyles.UseHeaderLineRight);
                        // Best-worst off-state variables show N/A in the Value column instead of a
                        // category value.
                        if(varinfo.GetVariableType(i_variable) ==
                            VariableType.BestWorstOffState)
                            reportgrid.Write(
                                "N/A",
                                StringAlignment.Far,
                                FontStyle.Regular,
                                ReportGridCellStyles.None);
                        else
                            reportgrid.Write(
                                varinfo.GetVariableCategoryValue(
                                i_variable,
                                i_category),
                                StringAlignment.Far,
                                FontStyle.Regular,
                                ReportGridCellStyles.None);

                        // The frequency is the weighted total, so it is fractional when the
                        // weights are.
                        reportgrid.Write(
                            dis_choices[i_variable][i_category],
                            StringAlignment.Far,
                            FontStyle.Regular,
                            ReportGridCellStyles.None);

                        // Percent of weighted included tasks: a total of 30 against a
                        // weighted_choices of 120 gives 25.
                        double x_percent =
                            dis_choices[i_variable][i_category] / weighted_choices * 100;
                        reportgrid.Write(
                            x_percent,
                            StringAlignment.Far,
                            FontStyle.Regular,
                            ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);
                    }
                    reportgrid.LineFeed(1);

                    // Cancel is polled again after each variable's table; the finally block still
                    // closes the grid.
                    if (progress.CheckForCancel())
                        throw new OperationCanceledException();
                }
            }
            catch (OperationCanceledException) { }
            finally
            {
                // Runs on success, cancel and error alike: the grid is closed only if writing had
                // begun, and the progress meter is always ended.
                if (WriteStarted)
                    reportgrid.FinishedWriting();
                progress.End();
            }
        }
    }
}
