/*
 * Tallies weighted counts of how often each category of each last-choice dependent variable is
 * chosen together with each category of every independent variable, then tests each pairing with
 * chi-square statistics and writes a summary tab plus one detailed tab per dependent-variable
 * category. Run is the single entry point. It sorts the variables by type, fills two array-keyed
 * dictionaries with zeros, then streams respondents and their included tasks from the data file to
 * add up weights, and only after that opens the report. Results for each category go into Result
 * and SubResult objects during the summary pass, so the detailed tabs are written afterwards
 * without recomputing anything. Statistics supplies the chi-square values and p-values, while the
 * demographics, the respondent filter and the weight object decide which respondents count and by
 * how much.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Drawing;

using BRASATEC.Analysis;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Data;
using BRASATEC.Data.MBC;

namespace BRASATEC.MBC.Counts
{
    /// <summary>
    /// Holds no fields; all working state lives in locals of Run, and the nested types only carry
    /// results and compare dictionary keys.
    /// </summary>
    public class EffectsIVonDV
    {
        #region Result Class

        /// <summary>
        /// Holds everything the detailed report needs for one dependent-variable category. It is
        /// filled during the summary pass and read back when that category's tab is written.
        /// </summary>
        private class Result
        {
            public string DVLabel { get; set; }
            /// <summary>
            /// Weighted share of included tasks in which this category was chosen, between 0 and 1;
            /// multiplied by 100 when printed.
            /// </summary>
            public double ChoiceProbability { get; set; }
            /// <summary>
            /// One entry per independent variable, in the order the variables appear in the
            /// variable info.
            /// </summary>
            public SubResult[] IndependentVariables { get; set; }

            /// <summary>
            /// Results for one independent variable against the enclosing dependent-variable
            /// category; the arrays are indexed by zero-based category, matching the tallies.
            /// </summary>
            public class SubResult
            {
                public string IVLabel { get; set; }
                public string[] CategoryLabels { get; set; }
                /// <summary>
                /// For each independent-variable category, the weighted count of tasks choosing the
                /// dependent category divided by the weighted count of tasks that showed that
                /// independent category.
                /// </summary>
                public double[] ChoiceProbabilities { get; set; }

                public bool RelLowExpectedFrequencies { get; set; }
                public double RelationshipChiSquare { get; set; }
                public int RelationshipDF { get; set; }
                public double RelationshipPValue { get; set; }

                public bool NLLowExpectedFrequencies { get; set; }
                /// <summary>
                /// Besides the statistic itself, this property holds sentinels: negative infinity
                /// when the variable has exactly two category values, and positive infinity when
                /// every category value is zero. The detailed report tests these to choose its
                /// message.
                /// </summary>
                public double NonLinearityChiSquare { get; set; }
                public int NonLinearityDF { get; set; }
                public double NonLinearityPValue { get; set; }

                /// <summary>
                /// Set only when the non-linearity test was run; in the two skip branches it stays
                /// null.
                /// </summary>
                public string SuggestedFunctionalForm { get; set; }
            }
        }

        #endregion

        #region Comparer class

        //used by dictionary to compare two int array objects
        private class CompareIntArray : IEqualityComparer<int[]>
        {
            /// <summary>
            /// Two keys match only when they have the same length and the same values in the same
            /// order, so {3, 0} and {0, 3} stay distinct.
            /// </summary>
            public bool Equals(int[] x, int[] y)
            {
                return x.SequenceEqual(y);
            }

            /// <summary>
            /// Hashes by the sum of the elements, so keys with equal sums, such as {1, 2} and {2,
            /// 1}, share a bucket and are told apart by Equals. Correct lookups rest on Equals; the
            /// sum only spreads the keys.
            /// </summary>
            public int GetHashCode(int[] obj)
            {
                return obj.Sum();
            }
        }

        #endregion

        /// <summary>
        /// Analysis entry point.
        /// </summary>
        /// <param name="license">License object used to check for special demo limitations</param>
        /// <param name="data">Data object used to access the data file</param>
        /// <param name="demographics">Demographics object to access the demographics file</param>
        /// <param name="varinfo">IVariableInfo contains meta-data about the variables</param>
        /// <param name="tasklist">ITaskListInfo contains information about which tasks should be used in the analysis</param>
        /// <param name="respfilter">IRespondentFilterInfo contains information about which respondents should be used in the analysis</param>
        /// <param name="respweight">IRespondentWeightInfo contains information about the weight to use when counting a respondent</param>
        /// <param name="colDependentVariables">The dependent variables to analyze</param>
        /// <param name="dRelationshipPThreshold">P-value at or below which a relationship is highlighted</param>
        /// <param name="dNonlinearityPThreshold">P-value threshold used to highlight non-linearity and to choose the suggested functional form</param>
        /// <param name="reportgrid">IReportGrid is used to write the reports</param>
        /// <param name="appsettings">IApplicationSettings contains information about the application</param>
        /// <param name="progress">IProgressMeter is used to update the progress bar</param>
        public static void Run(ILicense license,
                                IData data,
                                IDemographicData demographics,
                                IVariableInfo varinfo, 
                                ITaskListInfo tasklist, 
                                IRespondentFilterInfo respfilter, 
                                IRespondentWeightInfo respweight,
                                IEnumerable<int> colDependentVariables,
                                double dRelationshipPThreshold,
                                double dNonlinearityPThreshold,
                                IReportGrid reportgrid, 
                                IApplicationSettings appsettings, 
                                IProgressMeter progress)
        {
            // Lets the finally block call FinishedWriting only once reporting has started; a
            // failure while reading data leaves no report to close.
            bool HasOpenedReports = false;
            try
            {
                #region Configure the progress meter

                // While respondents are read, the meter shows only text messages. Visual progress
                // is switched on later, once the number of dependent-variable categories gives it
                // a total.
                progress.EnableCancel(true);
                progress.EnableVisualProgress(false);
                progress.Begin();

                #endregion

                #region Find out the IV and DV variables

                //read variables from VariableInfo
                int iTotalVariables = varinfo.VariableCount;

                //store the indexes of all independent variables
                List<int> colIndependentVariables = new List<int>();
                // Last-choice variables found in the variable info. These decide which
                // dependent-variable counts are tallied, while the colDependentVariables parameter
                // decides which ones are analysed and reported.
                List<int> colDependentVariables2 = new List<int>();

                // Category count per independent and last-choice variable index; variables of
                // other types get no entry.
                Dictionary<int, int> dictVariableCategoryCounts = new Dictionary<int, int>();

                //fill the lists
                for (int i = 0; i < iTotalVariables; i++)
                {
                    switch (varinfo.GetVariableType(i))
                    {
                        case VariableType.Independent:
                            // Indices are positions in the variable list, and also positions in
                            // every task's value array.
                            colIndependentVariables.Add(i);
                            dictVariableCategoryCounts[i] = varinfo.GetVariableCategoryCount(i);
                            break;
                        case VariableType.LastChoice:
                            colDependentVariables2.Add(i);
                            dictVariableCategoryCounts[i] = varinfo.GetVariableCategoryCount(i);
                            break;
                    }
                }

                #endregion

                #region Initialize values

                // Respondent and task totals are kept both unweighted and weighted. The respondent
                // count and the respondent weight sum later rescale counts for the chi-square
                // tests, and the task weight sum is the denominator of each dependent category's
                // choice probability.
                int iNumRespondents = 0;
                double dSumRespWeights = 0d;
                int iNumTasks = 0;
                double dSumTaskWeights = 0d;

                // Weighted counts keyed by arrays. Four-element keys {DV, DV category, IV, IV
                // category} hold tasks where both categories were seen, and two-element keys {IV,
                // IV category} hold tasks that showed that IV category. The comparer makes lookups
                // compare contents, because arrays otherwise compare by reference and a freshly
                // built key would never match.
                Dictionary<int[], double> dictCategoryCounts = new Dictionary<int[], double>(new CompareIntArray());
                // Two-element keys {DV, DV category} holding the weighted number of tasks in which
                // that dependent category was chosen.
                Dictionary<int[], double> dictIndependentCountsAndPairings = new Dictionary<int[], double>(new CompareIntArray());

                #endregion

                #region Read the Data File

                // The data file is disposed when this using block ends, before any report is
                // written.
                using (IDataFile datafile = data.OpenDataFile())
                {
                    #region Setup Demographic Counter

                    //read the demographics file
                    if (demographics.IsDemographicDataAvailable == true)
                    {
                        // The demographic file is read once up front so each respondent can be
                        // looked up by ID inside the loop below.
                        demographics.ReadDemographicFile(progress);

                        //run the respondent filter to make sure that it is valid
                        if (respfilter != null && respfilter.Enabled)
                        {
                            // Filter variable numbers above the count of demographic labels stop
                            // the run. A number equal to the count is accepted, which matches the
                            // one-based numbering used for the weighting variable further down.
                            if (respfilter.FilterVariables.Where(f => f > demographics.DemographicLabels.Count()).Count() > 0)
                            {
                                throw new Exception("A respondent filter is defined for a demographic variable that does not exist in the file.");
                            }
                        }
                    }

                    #endregion

                    #region Fill Dictionaries

                    //set all count values to zero

                    //the numerators
                    foreach (int iDV in colDependentVariables2)
                    {
                        // Every key is created with zero before counting, because the += tallies
                        // below read the existing value and would throw KeyNotFoundException on a
                        // missing key. For the same reason, a data value outside 1 to the category
                        // count has no key, and its tally fails.
                        for (int i = 0; i < dictVariableCategoryCounts[iDV]; i++)
                        {
                            // Example: a 3-category DV and two 4-category IVs give 3 keys here
                            // plus 3 × (4 + 4) = 24 four-element keys below.
                            dictIndependentCountsAndPairings[new int[] { iDV, i }] = 0d;
                            foreach (int iIV in colIndependentVariables)
                            {
                                for (int j = 0; j < dictVariableCategoryCounts[iIV]; j++)
                                {
                                    dictCategoryCounts[new int[] { iDV, i, iIV, j }] = 0d;
                                }
                            }
                        }
                    }

                    //the denominators
                    foreach (int iIV in colIndependentVariables)
                    {
                        for (int i = 0; i < dictVariableCategoryCounts[iIV]; i++)
                        {
                            // Denominators depend only on the independent variable, so they are
                            // counted once per task rather than once per dependent variable.
                            dictCategoryCounts[new int[] { iIV, i }] = 0d;
                        }
                    }

                    #endregion

                    try
                    {
                        //hold the respondent
                        Respondent activeResp = new Respondent();

                        //read respondents from the data file
                        int iMaxRespondents = license.GetLimit("MaxRespondents");
                        while (datafile.ReadNextRespondent(out activeResp))
                        {
                            // Without demographic data every respondent weighs 1, so the weighted
                            // and unweighted totals agree.
                            double dCurrentRespondentWeight = 1d;

                            //read the demographics
                            if (demographics.IsDemographicDataAvailable == true)
                            {
                                double[] adRespondent = null;
                                // A respondent missing from the demographics aborts the whole run
                                // rather than being skipped.
                                if (demographics.GetRespondent(activeResp.RespondentID, out adRespondent) == false)
                                {
                                    throw new Exception(string.Format("A respondent ({0}) could not be located in the demographics file.", activeResp.RespondentID));
                                }
                                // Filtered-out respondents are skipped before any counter moves,
                                // so they add nothing to the totals and do not count toward the
                                // licence limit.
                                if (respfilter != null && respfilter.IsQualified(adRespondent) == false)
                                {
                                    continue;
                                }

                                dCurrentRespondentWeight = respweight.GetRespondentWeight(adRespondent);
                            }

                            // Counted only after passing the filter.
                            iNumRespondents++;
                            dSumRespWeights += dCurrentRespondentWeight;

                            //update the progress meter
                            progress.IncrementPosition(string.Format("Processing respondent {0}...", activeResp.RespondentID));

                            //loop through the tasks
                            for (int iTask = 0; iTask < activeResp.Tasks.Length; iTask++)
                            {
                                //check if the task is included
                                if (tasklist.GetIncludeTask(iTask) == true)
                                {
                                    double[] adVariables = activeResp.Tasks[iTask].Variables;

                                    // Each task must carry one value per defined variable, because
                                    // values are looked up by variable index.
                                    if (adVariables.Length != iTotalVariables)
                                    {
                                        throw new Exception("The data file has a different number of variables than the project has defined.");
                                    }

                                    // Each included task adds its respondent's weight, so a
                                    // respondent with weight 2 and 10 included tasks adds 10 tasks
                                    // and 20 task weight.
                                    iNumTasks++;
                                    dSumTaskWeights += dCurrentRespondentWeight;

                                    //tally variable counts for the IVs and DVs
                                    IEnumerable<int> ivs = colIndependentVariables.Where(i => adVariables[i] != Double.Epsilon);
                                    // A value equal to Double.Epsilon marks a variable as absent
                                    // from the task, and such a variable is left out of every
                                    // tally. Both queries are deferred and are re-evaluated each
                                    // time they are enumerated or searched.
                                    IEnumerable<int> dvs = colDependentVariables2.Where(i => adVariables[i] != Double.Epsilon);

                                    #region Check data for issues

                                    //check to see if all categorical variables are integers
                                    if (adVariables
                                        .Where((d, i) => (ivs.Contains(i) || dvs.Contains(i)) && d % 1 != 0)
                                        .Count() > 0)
                                    {
                                        // A fraction such as 2.5 in a present IV or DV column
                                        // aborts the run, because values become category indices
                                        // through ToInt32 minus one.
                                        throw new Exception("The data file has a non-integer value in a categorical variable.");
                                    }

                                    #endregion

                                    #region Tally Dependent Variable and Pairing Counts

                                    //count the number of tasks for each dependent variable and pairing
                                    foreach (int iDVIndex in dvs)
                                    {
                                        // A dependent variable with a dependency is tallied only
                                        // when the task's value for the other variable falls in an
                                        // allowed category. Example: allowed indices {0, 2} and a
                                        // value of 2 give index 1, which is not allowed, so this
                                        // DV is skipped for this task.
                                        if (varinfo.DoesDependencyExist(iDVIndex) == true)
                                        {
                                            int iDependencyVariableIndex = -1;
                                            int[] aiDependencyCategoryIndicies = null;

                                            varinfo.GetDependency(iDVIndex, ref iDependencyVariableIndex, ref aiDependencyCategoryIndicies);

                                            if (aiDependencyCategoryIndicies.Contains(System.Convert.ToInt32(adVariables[iDependencyVariableIndex]) - 1) == false)
                                            {
                                                continue;
                                            }
                                        }

                                        // Data values are one-based category numbers, so a value
                                        // of 3 becomes index 2.
                                        int iDVCategoryIndex = System.Convert.ToInt32(adVariables[iDVIndex]) - 1;

                                        // Numerator of this category's choice probability: the
                                        // weighted tasks in which it was chosen.
                                        dictIndependentCountsAndPairings[new int[] { iDVIndex, iDVCategoryIndex }] += dCurrentRespondentWeight;

                                        // Pairs the chosen dependent category with the category of
                                        // every present independent variable in the same task.
                                        foreach (int iIVIndex in ivs)
                                        {
                                            int iIVCategoryIndex = System.Convert.ToInt32(adVariables[iIVIndex]) - 1;
                                            dictCategoryCounts[new int[] { iDVIndex, iDVCategoryIndex, iIVIndex, iIVCategoryIndex }] += dCurrentRespondentWeight;
                                        }
                                    }

                                    #endregion

                                    #region Tally IV counts

                                    //count all IVs, including those without pairings
                                    foreach (int iIVIndex in ivs)
                                    {
                                        // Counted for every included task, whether or not any
                                        // dependent variable was present or skipped by a
                                        // dependency. These counts are the denominators of the
                                        // per-category probabilities.
                                        int iIVCategoryIndex = System.Convert.ToInt32(adVariables[iIVIndex]) - 1;
                                        dictCategoryCounts[new int[] { iIVIndex, iIVCategoryIndex }] += dCurrentRespondentWeight;
                                    }

                                    #endregion
                                }
                            }

                            // Cancellation is polled once per respondent. The exception is caught
                            // at the end of Run, which still finishes the report and ends the
                            // meter.
                            if (progress.CheckForCancel() == true)
                            {
                                throw new OperationCanceledException();
                            }

                            //the demo version has a respondent limit
                            if (iNumRespondents >= iMaxRespondents)
                            {
                                break;
                            }
                        }

                        //check for issues with the respondent filter
                        if (iNumRespondents == 0)
                        {
                            // Together with the task check below, this ensures the averages and
                            // rescaling later never divide by a zero respondent or task total.
                            throw new Exception("There were no included respondents.  Please check the respondent filter and the data file.");
                        }
                        if (iNumTasks == 0)
                        {
                            throw new Exception("There were no tasks for any respondent.  Please check the task filter and the data file.");
                        }
                    }
                    catch (Exception)
                    {
                        // Rethrows unchanged; the using block still disposes the data file and the
                        // outer finally still ends the meter.
                        throw;
                    }
                }

                #endregion

                #region Configure the Precision

                int iAppPrecision = reportgrid.Precision;
                // Clones the culture's number format so changing the decimal count does not alter
                // the application's culture object.
                NumberFormatInfo nfi = (NumberFormatInfo)appsettings.CurrentCulture.NumberFormat.Clone();
                // The "F" format strings below take their decimal count from this value, so a grid
                // precision of 3 prints 0.0412 as 0.041.
                nfi.NumberDecimalDigits = iAppPrecision;

                #endregion

                HasOpenedReports = true;

                #region Generate Summary Report

                // The summary tab holds the run settings, followed by one table per analysed
                // dependent-variable category.
                reportgrid.BeginWriting(true, "Summary");

                reportgrid.Write("Effect of Independent Variables on Dependent Variables", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                reportgrid.LineFeed(2);
                reportgrid.Write("Respondents Included", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.IndentOne | ReportGridCellStyles.IndentTwo);
                reportgrid.Write(iNumRespondents, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightPad);
                reportgrid.LineFeed(1);
                reportgrid.Write("Total Number of Choice Tasks", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.IndentOne | ReportGridCellStyles.IndentTwo);
                reportgrid.Write(iNumTasks, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightPad);
                reportgrid.LineFeed(1);
                reportgrid.Write("Average Number of Choice Tasks per Respondent", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.IndentOne | ReportGridCellStyles.IndentTwo);
                // Unweighted average of included tasks per included respondent.
                double dAverageTasks = (double)iNumTasks / (double)iNumRespondents;
                reportgrid.Write(dAverageTasks, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightPad);
                reportgrid.LineFeed(1);
                reportgrid.Write("Tasks Included", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.IndentOne | ReportGridCellStyles.IndentTwo);
                // Task numbers are shown one-based, and the list is replaced by All when every
                // task is included.
                bool fAllTasks = true;
                StringBuilder sbTasks = new StringBuilder();
                for (int i = 0; i < tasklist.GetTaskCount(); i++)
                {
                    if (tasklist.GetIncludeTask(i) == true)
                    {
                        sbTasks.AppendFormat(", {0}", i + 1);
                    }
                    else
                    {
                        fAllTasks = false;
                    }
                }
                // Example: included tasks 1 and 3 build ", 1, 3", which becomes "1, 3".
                sbTasks.Remove(0, 2);//remove the leading ", "
                if (fAllTasks == false)
                {
                    reportgrid.Write(sbTasks.ToString(), StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightPad);
                }
                else
                {
                    reportgrid.Write("All", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightPad);
                }
                reportgrid.LineFeed(1);
                reportgrid.Write("Respondents Weighted by", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.IndentOne | ReportGridCellStyles.IndentTwo);
                string sWeightingVariable = "None";
                int iWeightVariable = respweight.GetRespondentWeightingVariable();
                // A weighting variable number of zero means no weighting; other numbers are
                // one-based demographic indices, hence the minus one.
                if (iWeightVariable != 0)
                {
                    sWeightingVariable = demographics.GetDemographicLabel(iWeightVariable - 1);
                }
                reportgrid.Write(sWeightingVariable, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightPad);
                reportgrid.LineFeed(1);
                reportgrid.Write("Relationship P-Threshold", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.IndentOne | ReportGridCellStyles.IndentTwo);
                reportgrid.Write(dRelationshipPThreshold, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightPad);
                reportgrid.LineFeed(1);
                reportgrid.Write("Nonlinearity P-Threshold", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.IndentOne | ReportGridCellStyles.IndentTwo);
                reportgrid.Write(dNonlinearityPThreshold, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightPad);
                reportgrid.LineFeed(1);
                reportgrid.Write("Weighted Respondents", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.IndentOne | ReportGridCellStyles.IndentTwo);
                // Differs from Respondents Included whenever the weights are not all 1.
                reportgrid.Write(dSumRespWeights, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightPad);
                reportgrid.LineFeed(2);

                reportgrid.Write("Counting Analysis, Summary Table", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.IndentGroupHeading);
                reportgrid.LineFeed(1);
                reportgrid.Write("(Summary of relationship between independent variables and dependent variables)", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.IndentGroupHeading);
                reportgrid.LineFeed(2);

                #endregion

                #region Perform the analysis on each dependent variable

                //hold the results for the detailed report
                List<Result> colResults = new List<Result>();

                //update the progress meter
                progress.EnableVisualProgress(true);
                // The bar's total is the number of dependent categories to walk through, offstate
                // ones included, since they still advance the bar.
                int iNumDVCategories = 0;
                foreach (int iDVIndex in colDependentVariables)
                {
                    iNumDVCategories += dictVariableCategoryCounts[iDVIndex];
                }
                progress.SetParameters(0, iNumDVCategories, 1);
                progress.SetPosition(0, "");

                // Records whether any relationship or non-linearity test reported low expected
                // frequencies, so a single footnote can follow all the tables.
                bool fLowExpectedFrequencies = false;

                foreach (int iDVIndex in colDependentVariables)
                {
                    //loop through categories
                    for (int iDVCategoryIndex = 0; iDVCategoryIndex < dictVariableCategoryCounts[iDVIndex]; iDVCategoryIndex++)
                    {
                        // Offstate categories advance the bar but produce no table, no result and
                        // no detailed tab.
                        if (varinfo.GetVariableCategoryOffstate(iDVIndex, iDVCategoryIndex) == true)
                        {
                            progress.IncrementPosition("");
                        }
                        else
                        {
                            progress.IncrementPosition(string.Format("Running analysis for {0}, {1}...", varinfo.GetVariableLabel(iDVIndex), varinfo.GetVariableCategoryLabel(iDVIndex, iDVCategoryIndex)));

                            Result result = new Result();

                            //write out the label
                            result.DVLabel = string.Format("Dependent variable: {0}, {1}", varinfo.GetVariableLabel(iDVIndex), varinfo.GetVariableCategoryLabel(iDVIndex, iDVCategoryIndex));
                            // Weighted tasks choosing this category divided by all weighted
                            // included tasks. For example, 30 out of 120 gives 0.25, printed as 25
                            // in the detailed tab.
                            result.ChoiceProbability = dictIndependentCountsAndPairings[new int[] { iDVIndex, iDVCategoryIndex }] / dSumTaskWeights;
                            reportgrid.Write(result.DVLabel, StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                            reportgrid.LineFeed(1);

                            //write the header
                            reportgrid.Write("Independent Variable", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.GeneralHeading);
                            reportgrid.Write("Relationship P-Value", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.GeneralSubheading);
                            reportgrid.Write("Non-linearity P-Value", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.GeneralSubheading);
                            reportgrid.Write("Suggested Functional Form", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.GeneralSubheading);
                            reportgrid.LineFeed(1);

                            List<Result.SubResult> colSubResults = new List<Result.SubResult>();

                            //perform analysis for each independent variable
                            foreach (int iIVIndex in colIndependentVariables)
                            {
                                //get counts for this IV
                                int iIVCategoryCount = dictVariableCategoryCounts[iIVIndex];

                                // Weighted tasks in which this dependent category was chosen
                                // together with each IV category.
                                double[] adIVCategoryCountsNumerator = new double[iIVCategoryCount];
                                for (int i = 0; i < iIVCategoryCount; i++)
                                {
                                    adIVCategoryCountsNumerator[i] = dictCategoryCounts[new int[] { iDVIndex, iDVCategoryIndex, iIVIndex, i }];
                                }

                                // Weighted tasks that showed each IV category, whatever was
                                // chosen.
                                double[] adIVCategoryCountsDenominator = new double[iIVCategoryCount];
                                for (int i = 0; i < iIVCategoryCount; i++)
                                {
                                    adIVCategoryCountsDenominator[i] = dictCategoryCounts[new int[] { iIVIndex, i }];
                                }

                                //write out sub-result for each IV
                                Result.SubResult subresult = new Result.SubResult();
                                subresult.IVLabel = varinfo.GetVariableLabel(iIVIndex);
                                // Labels and probabilities share the zero-based category index
                                // used in the tallies.
                                subresult.CategoryLabels = varinfo.GetVariableCategoryLabels(iIVIndex).ToArray();
                                subresult.ChoiceProbabilities = new double[iIVCategoryCount];
                                for (int i = 0; i < iIVCategoryCount; i++)
                                {
                                    // Example: 12 weighted choices out of 40 weighted tasks
                                    // showing the category give 0.3. A category never seen gives 0
                                    // divided by 0, which is NaN for doubles.
                                    subresult.ChoiceProbabilities[i] = adIVCategoryCountsNumerator[i] / dictCategoryCounts[new int[] { iIVIndex, i }];
                                }

                                reportgrid.Write(subresult.IVLabel, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);

                                #region Relationship Analysis

                                bool fRelLowExpectedFrequencies = false;
                                // Rescales the weighted numerators toward the unweighted
                                // respondent count: 100 respondents whose weights sum to 200 halve
                                // every count. The denominators are passed on as tallied.
                                double[] adScaledCounts = adIVCategoryCountsNumerator.Select(d => d * iNumRespondents / dSumRespWeights).ToArray();

                                // Compares the chosen counts with the shown counts across
                                // categories. The out flag feeds the shared footnote flag and also
                                // puts an asterisk on this p-value.
                                double dChiSqRelationship = Statistics.RelationshipChiSquare(adIVCategoryCountsDenominator, adScaledCounts, out fRelLowExpectedFrequencies);
                                fLowExpectedFrequencies |= fRelLowExpectedFrequencies;
                                // Degrees of freedom are the category count minus one, so a
                                // four-category IV gives 3.
                                double dChiSqProbRelationship = Statistics.ChiSquaredC(dChiSqRelationship, iIVCategoryCount - 1);

                                subresult.RelationshipChiSquare = dChiSqRelationship;
                                subresult.RelationshipDF = iIVCategoryCount - 1;
                                subresult.RelationshipPValue = dChiSqProbRelationship;
                                subresult.RelLowExpectedFrequencies = fRelLowExpectedFrequencies;

                                FontStyle fs = FontStyle.Regular;
                                if (double.IsNaN(dChiSqProbRelationship) == false)//category count < 2 will be NaN
                                {
                                    // Bold marks p-values at or below the relationship threshold.
                                    if (dChiSqProbRelationship <= dRelationshipPThreshold)
                                    {
                                        fs = FontStyle.Bold;
                                    }

                                    string sValue = dChiSqProbRelationship.ToString("F", nfi);
                                    if (fRelLowExpectedFrequencies == true)
                                    {
                                        sValue += "*";
                                    }

                                    reportgrid.Write(sValue, StringAlignment.Far, fs, ReportGridCellStyles.None);
                                }
                                else
                                {
                                    reportgrid.Write("(N/A: only one category)", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                                }

                                #endregion

                                #region Nonlinearity Analysis

                                // Numeric values assigned to the IV's categories, used as the
                                // scale for the non-linearity tests.
                                double[] adCategoryValues = varinfo.GetVariableCategoryValues(iIVIndex).ToArray();

                                // Both skip branches store an infinity sentinel in
                                // NonLinearityChiSquare, which the detailed report reads back in
                                // place of a p-value.
                                if (adCategoryValues.Length == 2)
                                {
                                    //there is no nonlinearity if 2 categories
                                    subresult.NonLinearityChiSquare = Double.NegativeInfinity;
                                    reportgrid.Write("(N/A, Only 2 categories)", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                                }
                                else if (adCategoryValues.Where(d => d == 0).Count() == adCategoryValues.Length)
                                {
                                    //skip as well if all the category values are zero
                                    subresult.NonLinearityChiSquare = Double.PositiveInfinity;
                                    reportgrid.Write("(No assigned category values)", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                                }
                                else
                                {
                                    bool fNLLowExpectedFrequencies = false;

                                    // Degrees of freedom are the category count minus two, so four
                                    // categories give 2.
                                    double dChiSqNonlinearity = Statistics.NonlinearityChiSquare(adCategoryValues, adIVCategoryCountsDenominator, adScaledCounts, out fNLLowExpectedFrequencies);
                                    fLowExpectedFrequencies |= fNLLowExpectedFrequencies;
                                    double dChiSqProbNonlinearity = Statistics.ChiSquaredC(dChiSqNonlinearity, iIVCategoryCount - 2);
                                    subresult.NonLinearityChiSquare = dChiSqNonlinearity;
                                    subresult.NonLinearityDF = iIVCategoryCount - 2;
                                    subresult.NonLinearityPValue = dChiSqProbNonlinearity;
                                    subresult.NLLowExpectedFrequencies = fNLLowExpectedFrequencies;

                                    fs = FontStyle.Regular;
                                    if (double.IsNaN(dChiSqProbRelationship) == false)//category count < 2
                                    {
                                        if (dChiSqProbNonlinearity <= dNonlinearityPThreshold)
                                        {
                                            fs = FontStyle.Bold;
                                        }

                                        string sValue = dChiSqProbNonlinearity.ToString("F", nfi);
                                        if (fNLLowExpectedFrequencies == true)
                                        {
                                            sValue += "*";
                                        }

                                        reportgrid.Write(sValue, StringAlignment.Far, fs, ReportGridCellStyles.None);
                                    }
                                    else
                                    {
                                        reportgrid.Write("N/A", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                                    }

                                    //check if we need to linear fit it
                                    bool fNLLowExpectedFrequenciesLinear = false;
                                    // Repeats the same test with each category value replaced by
                                    // its natural logarithm. Only the resulting p-value is used,
                                    // and only to choose the functional form.
                                    double dChiSqNonlinearityLinear = Statistics.NonlinearityChiSquare(adCategoryValues.Select(d => Math.Log(d)).ToArray(), adIVCategoryCountsDenominator, adScaledCounts, out fNLLowExpectedFrequenciesLinear);
                                    double dChiSqProbNonlinearityLinear = Statistics.ChiSquaredC(dChiSqNonlinearityLinear, iIVCategoryCount - 2);
                                    // Part-Worth is chosen when both p-values are strictly below
                                    // the threshold. Otherwise the smaller p-value on raw values
                                    // picks Log-Linear, and anything else, ties included, picks
                                    // Linear. With threshold 0.05: raw 0.01 and log 0.20 give
                                    // Log-Linear, while raw 0.30 and log 0.10 give Linear.
                                    if ((dChiSqProbNonlinearity < dNonlinearityPThreshold && dChiSqProbNonlinearityLinear < dNonlinearityPThreshold))
                                    {
                                        subresult.SuggestedFunctionalForm = "Part-Worth";
                                        reportgrid.Write("Part-Worth", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                                    }
                                    else if (dChiSqProbNonlinearity < dChiSqProbNonlinearityLinear)
                                    {
                                        subresult.SuggestedFunctionalForm = "Log-Linear";
                                        reportgrid.Write("Log-Linear", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                                    }
                                    else
                                    {
                                        subresult.SuggestedFunctionalForm = "Linear";
                                        reportgrid.Write("Linear", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                                    }
                                }

                                #endregion

                                // Ends this IV's row in the summary table.
                                reportgrid.LineFeed(1);
                                colSubResults.Add(subresult);
                            }

                            reportgrid.LineFeed(1);

                            result.IndependentVariables = colSubResults.ToArray();
                            colResults.Add(result);

                            // Cancellation is also polled once per analysed dependent category.
                            if (progress.CheckForCancel() == true)
                            {
                                throw new OperationCanceledException();
                            }
                        }
                    }

                    reportgrid.LineFeed(1);
                }

                // One footnote covers every asterisked value in all of the summary tables.
                if (fLowExpectedFrequencies == true)
                {
                    reportgrid.Write("*Warning: Chi-Square test may be unreliable.  An expected frequency is less than 5.", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.IndentGroupHeading);
                }

                #endregion

                #region Write out detailed report

                // The bar total for the detailed report is the number of IV sections across all
                // stored results.
                int iCount = 0;
                foreach (Result result in colResults)
                {
                    iCount += result.IndependentVariables.Count();
                }

                //update the progress dialog
                progress.SetParameters(0, iCount, 1);
                progress.SetPosition(0, "");

                foreach (Result result in colResults)
                {
                    // Each tab is named after the dependent variable and category, without the
                    // prefix used in the table heading.
                    reportgrid.AddTab(result.DVLabel.Replace("Dependent variable: ", ""));
                    reportgrid.Write("Effect of Independent Variables on Dependent Variables", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);
                    reportgrid.Write("(Counts for levels of independent variables associated with selection of dependent variables)", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.Note);
                    reportgrid.LineFeed(2);

                    reportgrid.Write(result.DVLabel, StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.IndentGroupHeading);
                    reportgrid.LineFeed(1);
                    reportgrid.Write();
                    reportgrid.Write("Choice Probability", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    // Stored as a fraction and shown as a percentage.
                    reportgrid.Write(result.ChoiceProbability * 100d, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(2);

                    foreach (Result.SubResult subr in result.IndependentVariables)
                    {
                        //update the progress dialog
                        progress.IncrementPosition(string.Format("Generating detailed report for [{0}] and [{1}]...", result.DVLabel.Replace("Dependent variable: ", ""), subr.IVLabel));

                        reportgrid.Write();
                        reportgrid.Write(string.Format("Choice probability by categories of {0}", subr.IVLabel), StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.RightPad);
                        reportgrid.LineFeed(1);

                        for (int i = 0; i < subr.CategoryLabels.Length; i++)
                        {
                            reportgrid.Write();
                            reportgrid.Write(subr.CategoryLabels[i], StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(subr.ChoiceProbabilities[i] * 100d, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightPad);
                            reportgrid.LineFeed(1);
                        }

                        reportgrid.LineFeed(1);
                        reportgrid.Write();
                        reportgrid.Write("Relationship Chi-Square", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);

                        // Formatted with the grid precision; the asterisk repeats the
                        // low-frequency flag from the summary table.
                        string sValue = subr.RelationshipChiSquare.ToString("F", nfi);
                        if (subr.RelLowExpectedFrequencies == true)
                        {
                            sValue += "*";
                        }
                        reportgrid.Write(sValue, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);
                        reportgrid.Write();
                        reportgrid.Write("Degrees of freedom", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write(subr.RelationshipDF, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);
                        reportgrid.Write();
                        reportgrid.Write("P-value", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write(subr.RelationshipPValue, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(2);

                        reportgrid.Write();
                        reportgrid.Write("Non-Linearity Chi-Square", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        // Reads the sentinels set during the summary pass: negative infinity means
                        // two categories and positive infinity means no assigned values. In both
                        // cases no degrees of freedom or p-value are printed.
                        if (subr.NonLinearityChiSquare == Double.NegativeInfinity)
                        {
                            reportgrid.Write("(N/A, Only 2 categories)", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.LineFeed(1);
                        }
                        else if (subr.NonLinearityChiSquare == Double.PositiveInfinity)
                        {
                            reportgrid.Write("(No assigned category values)", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.LineFeed(1);
                        }
                        else
                        {
                            sValue = subr.NonLinearityChiSquare.ToString("F", nfi);
                            if (subr.NLLowExpectedFrequencies == true)
                            {
                                sValue += "*";
                            }
                            reportgrid.Write(sValue, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.LineFeed(1);
                            reportgrid.Write();
                            reportgrid.Write("Degrees of freedom", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(subr.NonLinearityDF, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.LineFeed(1);
                            reportgrid.Write();
                            reportgrid.Write("P-value", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(subr.NonLinearityPValue, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.LineFeed(2);
                        }

                        //write it out
                        reportgrid.Write();
                        reportgrid.Write("Suggested Functional Form", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        // Null in the two skip cases, because the form is chosen only after a
                        // non-linearity test.
                        reportgrid.Write(subr.SuggestedFunctionalForm, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightPad);
                        reportgrid.LineFeed(2);
                    }

                    // Cancellation is polled once per detailed tab.
                    if (progress.CheckForCancel() == true)
                    {
                        throw new OperationCanceledException();
                    }
                }

                #endregion
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // Cancellation is swallowed by the catch above, so a cancelled run returns
                // normally with whatever tabs were written, and the grid is still finished. Other
                // exceptions propagate after this block runs.
                if (HasOpenedReports == true)
                {
                    reportgrid.FinishedWriting();
                }

                // Reached after success, cancellation or an error, once any open report has been
                // finished.
                progress.End();
            }
        }

    }
}
