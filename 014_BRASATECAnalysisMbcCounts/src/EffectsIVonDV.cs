/*
 * Counts how often each category of each dependent variable was chosen across the included choice
 * tasks of included respondents, and relates those counts to the categories of every independent
 * variable. A single pass over the data file fills weighted count tables keyed by variable and
 * category. A second pass writes a summary grid with one block per dependent-variable category,
 * giving chi-square tests for relationship and non-linearity and a suggested functional form per
 * independent variable. The same results are kept in memory and drive a third pass that adds one
 * detail tab per dependent-variable category. Cancelling through the progress meter ends the run
 * quietly, and the report grid and progress meter are closed on every path once opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

using BRASATEC.Desktop.Licensing.LicenseManager;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.RespondentFilterInfo;
using BRASATEC.Desktop.Data.RespondentWeightInfo;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Legacy.Progress;
using BRASATEC.Shared.ReportGrid.Abstractions;
using BRASATEC.Analysis.Mathematics.Statistics;

namespace BRASATEC.Analysis.Mbc.Counts
{
    public class EffectsIVonDV
    {
        /// <summary>
        /// Per-category result for one dependent variable, built during the summary pass and read
        /// back when the detail tabs are written, so the statistics are computed only once.
        /// </summary>
        private class Result
        {
            public string DVLabel { get; set; }
            /// <summary>
            /// Weighted share of included tasks in which this dependent-variable category was
            /// chosen, kept as a fraction and scaled by 100 only when written.
            /// </summary>
            public double ChoiceProbability { get; set; }
            /// <summary>
            /// One entry per independent variable, in the same order the variables appear in the
            /// project.
            /// </summary>
            public SubResult[] IndependentVariables { get; set; }

            /// <summary>
            /// Statistics for one independent variable against the owning dependent-variable
            /// category; category arrays are indexed from zero in the project's category order.
            /// </summary>
            public class SubResult
            {
                public String IVLabel { get; set; }
                public String[] CategoryLabels { get; set; }
                public double[] ChoiceProbabilities { get; set; }
                /// <summary>
                /// True when the relationship test reported a low expected frequency; it puts a "*"
                /// after the value and triggers the footnote.
                /// </summary>
                public bool RelLowExpectedFrequencies { get; set; }
                public double RelationshipChiSquare { get; set; }
                public int RelationshipDF { get; set; }
                public double RelationshipPValue { get; set; }
                public bool NLLowExpectedFrequencies { get; set; }
                /// <summary>
                /// Also doubles as a sentinel: negative infinity marks a two-category variable and
                /// positive infinity marks a variable with no assigned category values, and the
                /// detail tab checks for both before formatting a number.
                /// </summary>
                public double NonLinearityChiSquare { get; set; }
                public int NonLinearityDF { get; set; }
                public double NonLinearityPValue { get; set; }
                /// <summary>
                /// One of "Part-Worth", "Log-Linear" or "Linear", set only when the non-linearity
                /// test actually runs.
                /// </summary>
                public string SuggestedFunctionalForm { get; set; }
            }
        }

        /// <summary>
        /// Reads the data once, then writes both the summary and the detail tabs to the grid. The
        /// respondent filter may be null, but the weighting info is read even without demographics,
        /// so it must be present. Each index in the dependent-variable list must be one of the
        /// project's dependent or independent variables, because category counts are looked up by
        /// that index.
        /// </summary>
        public static void Run(ILicenseManager licenseManager,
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
                               int precision,
                               IApplicationSettings appsettings,
                               IProgressMeter progress)
        {
            // Tracks whether the grid was opened, so the finally block closes it only after
            // BeginWriting was reached and never for a failure during data reading.
            bool bRGBeginCalled = false;
            try
            {
                progress.EnableCancel(true);
                // The bar stays hidden while respondents are read and is turned on once the
                // analysis loop can set a known total.
                progress.EnableVisualProgress(false);
                progress.Begin();

                // Separate variables into IVs and DVs.
                int iNumVariables = varinfo.VariableCount;
                List<int> colIVs = new List<int>();
                List<int> colDVs = new List<int>();
                // Category counts for every independent and dependent variable, keyed by variable
                // index; variables of any other type are left out and never counted.
                Dictionary<int, int> dictCatCounts = new Dictionary<int, int>();
                for (int iVarIndex = 0; iVarIndex < iNumVariables; ++iVarIndex)
                {
                    switch (varinfo.GetVariableType(iVarIndex))
                    {
                        case MbcVariableType.Independent:
                            colIVs.Add(iVarIndex);
                            dictCatCounts[iVarIndex] = varinfo.GetVariableCategoryCount(iVarIndex);
                            break;
                        case MbcVariableType.Dependent:
                            colDVs.Add(iVarIndex);
                            dictCatCounts[iVarIndex] = varinfo.GetVariableCategoryCount(iVarIndex);
                            break;
                    }
                }

                // Calculate the core statistics.
                int iNumRespondents = 0;
                // Sum of respondent weights over included respondents; with no demographics every
                // weight is 1, so this equals the respondent count.
                double dSumRespWeights = 0;
                int iNumTasks = 0;
                // Each included task adds its respondent's weight, so a respondent of weight 2
                // with 10 included tasks adds 20; this is the denominator for the
                // dependent-variable choice probabilities.
                double dSumTaskWeights = 0.0;
                Dictionary<Tuple<int, int, int, int>, double> DVandIVCounts = new Dictionary<Tuple<int, int, int, int>, double>();  // <dv, dvcat, iv, ivcat>
                Dictionary<Tuple<int, int>, double> DVCounts = new Dictionary<Tuple<int, int>, double>();                           // <dv, dvcat>
                Dictionary<Tuple<int, int>, double> IVCounts = new Dictionary<Tuple<int, int>, double>();                           // <iv, ivcat>
                {
                    // Set the dictionary counts to zero.
                    foreach (int iDVIndex in colDVs)
                    {
                        // Every count cell is seeded with zero up front because the counting loop
                        // updates cells with +=, which throws KeyNotFoundException on a missing
                        // key; seeding also guarantees that cells never observed read back as
                        // zero.
                        for (int iDVCatIndex = 0; iDVCatIndex < dictCatCounts[iDVIndex]; ++iDVCatIndex)
                        {
                            DVCounts[new Tuple<int, int>(iDVIndex, iDVCatIndex)] = 0.0;
                            foreach (int iIVIndex in colIVs)
                            {
                                for (int iIVCatIndex = 0; iIVCatIndex < dictCatCounts[iIVIndex]; ++iIVCatIndex)
                                {
                                    DVandIVCounts[new Tuple<int, int, int, int>(iDVIndex, iDVCatIndex, iIVIndex, iIVCatIndex)] = 0.0;
                                }
                            }
                        }
                    }
                    foreach (int iIVIndex in colIVs)
                    {
                        for (int iIVCatIndex = 0; iIVCatIndex < dictCatCounts[iIVIndex]; ++iIVCatIndex)
                        {
                            IVCounts[new Tuple<int, int>(iIVIndex, iIVCatIndex)] = 0.0;
                        }
                    }

                    // The data file is disposed when counting ends, whether it ends normally, at
                    // the license limit, or by an exception.
                    using (IDataFile datafile = data.OpenDataFile())
                    {
                        if (demographics.IsDemographicDataAvailable)
                        {
                            // The demographics file is read before any respondent, because the
                            // filter check and every per-respondent lookup depend on it.
                            demographics.ReadDemographicFile(System.Threading.CancellationToken.None);
                            if ((respfilter != null) && respfilter.Enabled)
                            {
                                // Counts filter variables whose index is above the number of
                                // demographic labels, and refuses to run if there are any. The
                                // filter is checked, and later applied, only when demographic data
                                // exists.
                                int iNumFilterVariables = respfilter.FilterVariables.Where(f => f > demographics.DemographicLabels.Count()).Count();
                                if (iNumFilterVariables > 0)
                                {
                                    throw new Exception("A respondent filter is defined for a demographic variable that does not exist in the file.");
                                }
                            }
                        }

                        try
                        {
                            Respondent resp = new Respondent();
                            // The cap on respondents the license allows; only respondents that
                            // pass the filter count toward it.
                            int iMaxRespondents = licenseManager.GetLicenseLimit(ProductCode.MBC, LicenseComponent.Respondents);

                            while (datafile.ReadNextRespondent(out resp))
                            {
                                // With no demographic data, every respondent gets weight 1 and no
                                // filter is applied.
                                double dRespWeight = 1.0;
                                if (demographics.IsDemographicDataAvailable)
                                {
                                    double[] adDemographicData;
                                    // Each respondent in the data file must have a demographics
                                    // row; one missing row aborts the whole run.
                                    if (!demographics.GetRespondent(resp.RespondentID, out adDemographicData))
                                    {
                                        throw new Exception(string.Format("A respondent ({0}) could not be located in the demographics file.", resp.RespondentID));
                                    }
                                    if ((respfilter != null) && !respfilter.IsQualified(adDemographicData))
                                    {
                                        continue;   // Skip this respondent.
                                    }
                                    dRespWeight = respweight.GetRespondentWeight(adDemographicData);
                                }
                                // Counted once they pass the filter and before their tasks are
                                // examined, so a respondent whose tasks are all excluded still
                                // counts as included.
                                ++iNumRespondents;
                                dSumRespWeights += dRespWeight;
                                progress.IncrementPosition(string.Format("Processing respondent {0}...", resp.RespondentID));

                                for (int iTaskIndex = 0; iTaskIndex < resp.Tasks.Length; iTaskIndex++)
                                {
                                    // Skip tasks that have been completely or partially removed.
                                    if (!tasklist.GetIncludeTask(iTaskIndex)) continue;

                                    double[] adVariables = resp.Tasks[iTaskIndex].Variables;
                                    // Each task must carry exactly one value per project variable,
                                    // because values are read by variable index.
                                    if (adVariables.Length != iNumVariables)
                                    {
                                        throw new Exception("The data file has a different number of variables than the project has defined.");
                                    }

                                    // Tasks are counted only after the variable-count check
                                    // passes.
                                    ++iNumTasks;
                                    dSumTaskWeights += dRespWeight;

                                    // Select only the non-offstate independent and dependent variables for analysis.
                                    IEnumerable<int> validIVs = colIVs.Where(i => adVariables[i] != double.Epsilon);
                                    IEnumerable<int> validDVs = colDVs.Where(i => adVariables[i] != double.Epsilon);

                                    // Check for non-integer values in categorical variables.
                                    if (adVariables.Where((d, i) => (((validIVs.Contains(i)) || (validDVs.Contains(i))) && (d % 1.0 != 0.0))).Count() > 0)
                                    {
                                        throw new Exception("The data file has a non-integer value in a categorical variable.");
                                    }

                                    foreach (int iDVIndex in validDVs)
                                    {
                                        // Hold on, are we linked to another dv?
                                        if (varinfo.DoesDependencyExist(iDVIndex))
                                        {
                                            int iDependentVarIndex = -1;
                                            int[] piValidCatIndexes = null;
                                            varinfo.GetDependency(iDVIndex, ref iDependentVarIndex, ref piValidCatIndexes);
                                            if (!piValidCatIndexes.Contains(Convert.ToInt32(adVariables[iDependentVarIndex]) - 1)) continue;
                                        }

                                        // Data values are 1-based categories, stored zero-based in
                                        // the tables; a value of 0 or one above the category count
                                        // finds no seeded key and throws KeyNotFoundException.
                                        int iDVCatIndex = Convert.ToInt32(adVariables[iDVIndex]) - 1;
                                        DVCounts[new Tuple<int, int>(iDVIndex, iDVCatIndex)] += dRespWeight;

                                        // The joint table pairs this dependent-variable category
                                        // with the category of every non-offstate independent
                                        // variable in the same task.
                                        foreach (int iIVIndex in validIVs)
                                        {
                                            int iIVCatIndex = Convert.ToInt32(adVariables[iIVIndex]) - 1;
                                            DVandIVCounts[new Tuple<int, int, int, int>(iDVIndex, iDVCatIndex, iIVIndex, iIVCatIndex)] += dRespWeight;
                                        }
                                    }
                                    // Independent-variable totals are added for every non-offstate
                                    // independent variable, even when every dependent variable was
                                    // offstate or skipped by a dependency, so these totals can
                                    // exceed the matching joint counts.
                                    foreach (int iIVIndex in validIVs)
                                    {
                                        int iIVCatIndex = Convert.ToInt32(adVariables[iIVIndex]) - 1;
                                        IVCounts[new Tuple<int, int>(iIVIndex, iIVCatIndex)] += dRespWeight;
                                    }
                                }
                                // Cancellation is checked once per respondent; the
                                // OperationCanceledException is caught at the end of Run, so the
                                // run stops without an error.
                                if (progress.CheckForCancel())
                                {
                                    throw new OperationCanceledException();
                                }
                                // Checked after the respondent is counted, so at most the licensed
                                // number of respondents is included and the rest of the file is
                                // not read.
                                if (iNumRespondents >= iMaxRespondents)
                                {
                                    break;
                                }
                            }

                            // Have we seen any data?
                            if (iNumRespondents == 0) throw new Exception("There were no included respondents.  Please check the respondent filter and the data file.");
                            // Both checks run only after reading stops, including a stop at the
                            // license limit; without them the averages and probabilities below
                            // would divide by zero.
                            if (iNumTasks == 0) throw new Exception("There were no tasks for any respondent.  Please check the task filter and the data file.");
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }

                // Generate the results.

                NumberFormatInfo nf = (NumberFormatInfo)appsettings.CurrentCulture.NumberFormat.Clone();
                // The "F" format used for p-values and chi-squares below takes its digit count
                // from NumberDecimalDigits, so with precision 3 a p-value of 0.04567 is written as
                // "0.046". The culture's format is cloned first so the application setting is not
                // changed.
                nf.NumberDecimalDigits = precision;

                // Set before the call so that, even if BeginWriting throws, the grid is still
                // closed in the finally block.
                bRGBeginCalled = true;
                reportgrid.BeginWriting(true, "Summary");

                reportgrid.Write("Effect of Independent Variables on Dependent Variables", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Bold, null, null); reportgrid.LineFeed(2);

                reportgrid.Write("Respondents Included", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Dots, null, ReportGridFontStyles.Regular, null, null);
                reportgrid.Write(iNumRespondents, ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Border, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(1);

                reportgrid.Write("Total Number of Choice Tasks", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Dots, null, ReportGridFontStyles.Regular, null, null);
                reportgrid.Write(iNumTasks, ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Border, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(1);

                reportgrid.Write("Average Number of Choice Tasks per Respondent", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Dots, null, ReportGridFontStyles.Regular, null, null);
                // For example, 120 included tasks over 10 respondents gives 12.
                double dAvgTasks = ((double)iNumTasks) / ((double)iNumRespondents);
                reportgrid.Write(dAvgTasks, ReportGridContentType.Text, precision, ReportGridAlignment.Center, ReportGridCellStyles.Border, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(1);

                reportgrid.Write("Tasks Included", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Dots, null, ReportGridFontStyles.Regular, null, null);
                {
                    // Builds ", 1, 2, 4" for included positions 1, 2 and 4 of four tasks, then
                    // drops the leading ", " to get "1, 2, 4". "All" replaces the list only when
                    // no task is excluded.
                    bool bIncludeAllTasks = true;
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < tasklist.GetTaskCount(); i++)
                    {
                        if (tasklist.GetIncludeTask(i))
                        {
                            sb.AppendFormat(", {0}", (i + 1));
                        }
                        else bIncludeAllTasks = false;
                    }
                    sb.Remove(0, 2);
                    if (!bIncludeAllTasks)
                    {
                        reportgrid.Write(sb.ToString(), ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Border, null, ReportGridFontStyles.Regular, null, null);
                    }
                    else
                    {
                        reportgrid.Write("All", ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Border, null, ReportGridFontStyles.Regular, null, null);
                    }
                } reportgrid.LineFeed(1);

                reportgrid.Write("Respondents Weighted by", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Dots, null, ReportGridFontStyles.Regular, null, null);
                string wv_label = "None";
                int wv = respweight.WeightingVariable;
                // A weighting variable of 0 means unweighted; otherwise it is a 1-based
                // demographic column, so 3 shows the label at index 2.
                if (wv != 0)
                {
                    wv_label = demographics.GetDemographicLabel(wv - 1);
                }
                reportgrid.Write(wv_label, ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Border, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(1);

                reportgrid.Write("Relationship P-Threshold", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Dots, null, ReportGridFontStyles.Regular, null, null);
                reportgrid.Write(dRelationshipPThreshold, ReportGridContentType.Text, precision, ReportGridAlignment.Center, ReportGridCellStyles.Border, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(1);

                reportgrid.Write("Nonlinearity P-Threshold", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Dots, null, ReportGridFontStyles.Regular, null, null);
                reportgrid.Write(dNonlinearityPThreshold, ReportGridContentType.Text, precision, ReportGridAlignment.Center, ReportGridCellStyles.Border, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(1);

                reportgrid.Write("Weighted Respondents", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Dots, null, ReportGridFontStyles.Regular, null, null);
                reportgrid.Write(dSumRespWeights, ReportGridContentType.Text, precision, ReportGridAlignment.Center, ReportGridCellStyles.Border, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(2);

                reportgrid.Write("Counting Analysis, Summary Table", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Bold, null, null);
                reportgrid.LineFeed(1);

                reportgrid.Write("(Summary of relationship between independent variables and dependent variables)", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                reportgrid.LineFeed(2);

                List<Result> results = new List<Result>();

                progress.EnableVisualProgress(true);

                // The progress total is the sum of category counts of the requested dependent
                // variables, since the loop below steps once per category, including offstate
                // ones.
                int iTotal = 0;
                foreach (int iDependentVarIndex in colDependentVariables)
                {
                    iTotal += dictCatCounts[iDependentVarIndex];
                }
                progress.SetParameters(0, iTotal, 1);
                progress.SetPosition(0, "");

                // Set when any relationship or non-linearity test reports a low expected
                // frequency, and used to add the footnote that explains the "*" markers.
                bool bLowExpectedFreqUsed = false;

                foreach (int iDependentVarIndex in colDependentVariables)
                {
                    for (int iDVCatIndex = 0; iDVCatIndex < dictCatCounts[iDependentVarIndex]; ++iDVCatIndex)
                    {
                        // Offstate categories of a dependent variable get no block, but still
                        // advance progress so the bar reaches its total.
                        if (varinfo.GetVariableCategoryOffstate(iDependentVarIndex, iDVCatIndex))
                        {
                            progress.IncrementPosition("");
                            continue;
                        }
                        progress.IncrementPosition(string.Format("Running analysis for {0}, {1}...",
                                                                              varinfo.GetVariableLabel(iDependentVarIndex),
                                                                              varinfo.GetVariableCategoryLabel(iDependentVarIndex, iDVCatIndex)));
                        Result dvResult = new Result();

                        dvResult.DVLabel = string.Format("Dependent variable: {0}, {1}",
                                                                  varinfo.GetVariableLabel(iDependentVarIndex),
                                                                  varinfo.GetVariableCategoryLabel(iDependentVarIndex, iDVCatIndex));
                        // Weighted choices of this category over the weighted task count; for
                        // example, 50 over 200 gives 0.25, shown later as 25.
                        dvResult.ChoiceProbability = DVCounts[new Tuple<int, int>(iDependentVarIndex, iDVCatIndex)] / dSumTaskWeights;

                        reportgrid.Write(dvResult.DVLabel, ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Bold, null, null); reportgrid.LineFeed(1);

                        reportgrid.Write("Independent Variable", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Shade, null, ReportGridFontStyles.Regular, null, null);
                        reportgrid.Write("Relationship P-Value", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Shade, null, ReportGridFontStyles.Regular, null, null);
                        reportgrid.Write("Non-linearity P-Value", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Shade, null, ReportGridFontStyles.Regular, null, null);
                        reportgrid.Write("Suggested Functional Form", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Shade, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(1);

                        List<Result.SubResult> iv_results = new List<Result.SubResult>();

                        foreach (int iVarIndex in colIVs)
                        {
                            int iNumCats = dictCatCounts[iVarIndex];
                            // Joint counts of this dependent-variable category with each category
                            // of the current independent variable, in category order.
                            double[] adTaskDVandIVCounts = new double[iNumCats];
                            for (int iIVCatIndex = 0; iIVCatIndex < iNumCats; ++iIVCatIndex)
                            {
                                adTaskDVandIVCounts[iIVCatIndex] = DVandIVCounts[new Tuple<int, int, int, int>(iDependentVarIndex, iDVCatIndex, iVarIndex, iIVCatIndex)];
                            }
                            // Weighted number of tasks in which each category of the independent
                            // variable appeared, whatever the dependent variable did.
                            double[] adTaskIVCounts = new double[iNumCats];
                            for (int iIVCatIndex= 0; iIVCatIndex < iNumCats; ++iIVCatIndex)
                            {
                                adTaskIVCounts[iIVCatIndex] = IVCounts[new Tuple<int, int>(iVarIndex, iIVCatIndex)];
                            }

                            Result.SubResult ivResult = new Result.SubResult();
                            ivResult.IVLabel = varinfo.GetVariableLabel(iVarIndex);
                            ivResult.CategoryLabels = varinfo.GetVariableCategoryLabels(iVarIndex).ToArray();

                            ivResult.ChoiceProbabilities = new double[iNumCats];
                            for (int iIVCatIndex = 0; iIVCatIndex < iNumCats; ++iIVCatIndex)
                            {
                                // Share of tasks showing this independent-variable category in
                                // which the dependent category was chosen, for example 30 of 120
                                // gives 0.25. A category that never appeared gives 0/0, which is
                                // NaN rather than an exception.
                                ivResult.ChoiceProbabilities[iIVCatIndex] = adTaskDVandIVCounts[iIVCatIndex] / IVCounts[new Tuple<int, int>(iVarIndex, iIVCatIndex)];
                            }

                            reportgrid.Write(ivResult.IVLabel, ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                            // Convert probabilities to expected probabilities by weighting so that the sum of expected counts = total n.
                            double[] adExpProbByIVCat = adTaskDVandIVCounts.Select(d => d * iNumRespondents / dSumRespWeights).ToArray();
                            // The scale factor equals 1 when all weights are 1; with 10
                            // respondents whose weights sum to 20 it is 0.5, so a joint count of
                            // 30 becomes 15. The independent-variable totals go in as the first
                            // argument and the scaled joint counts as the second.
                            double dTaskRelChiSq = StatisticalFunctions.RelationshipChiSquare(adTaskIVCounts, adExpProbByIVCat, out bool bLowExpFreq);
                            bLowExpectedFreqUsed |= bLowExpFreq;
                            // Degrees of freedom are one less than the category count, so a
                            // four-category variable is tested on 3.
                            double dRelPValue = StatisticalFunctions.ChiSquaredC(dTaskRelChiSq, iNumCats - 1);

                            ivResult.RelationshipChiSquare = dTaskRelChiSq;
                            ivResult.RelationshipDF = iNumCats - 1;
                            ivResult.RelationshipPValue = dRelPValue;
                            ivResult.RelLowExpectedFrequencies = bLowExpFreq;

                            ReportGridFontStyles fontStyle = ReportGridFontStyles.Regular;
                            // A NaN p-value is written as the one-category note instead of a
                            // number. Otherwise it is bolded when at or below the relationship
                            // threshold, and gets a "*" when expected frequencies were low.
                            if (!double.IsNaN(dRelPValue))
                            {
                                if (dRelPValue <= dRelationshipPThreshold)
                                {
                                    fontStyle = ReportGridFontStyles.Bold;
                                }
                                string relPValue = dRelPValue.ToString("F", nf);
                                if (bLowExpFreq)
                                {
                                    relPValue += "*";
                                }
                                reportgrid.Write(relPValue, ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Normal, null, fontStyle, null, null);
                            }
                            else
                            {
                                reportgrid.Write("(N/A: only one category)", ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                            }

                            // These are the numeric values given to the categories, and the
                            // non-linearity test is run against them.
                            double[] adValues = varinfo.GetVariableCategoryValues(iVarIndex).ToArray();
                            // With exactly two category values there is no non-linearity test; the
                            // sentinel tells the detail tab to print the same note, and the
                            // degrees of freedom, p-value and suggested form stay unset.
                            if (adValues.Length == 2)
                            {
                                ivResult.NonLinearityChiSquare = double.NegativeInfinity;          // Cannot calculate on a variable with only two levels.
                                reportgrid.Write("(N/A, Only 2 categories)", ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                            }
                            else if (adValues.Where(d => d == 0).Count() == adValues.Length)
                            {
                                // When every category value is zero there is no scale to test, and
                                // the opposite infinity sentinel gives the detail tab its own
                                // note.
                                ivResult.NonLinearityChiSquare = double.PositiveInfinity;          // Cannot calculate on a variable with no assigned values.
                                reportgrid.Write("(No assigned category values)", ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                            }
                            else
                            {
                                // Tests the counts against a linear trend in the assigned category
                                // values, using the same totals and scaled joint counts as the
                                // relationship test.
                                double dNLChiSq = StatisticalFunctions.NonlinearityChiSquare(adValues, adTaskIVCounts, adExpProbByIVCat, out bool bNLLowExpFreq);
                                bLowExpectedFreqUsed |= bNLLowExpFreq;
                                // Two degrees of freedom are used by the linear fit, so a
                                // four-category variable is tested on 2.
                                double dNLPValue = StatisticalFunctions.ChiSquaredC(dNLChiSq, iNumCats - 2);

                                ivResult.NonLinearityChiSquare = dNLChiSq;
                                ivResult.NonLinearityDF = iNumCats - 2;
                                ivResult.NonLinearityPValue = dNLPValue;
                                ivResult.NLLowExpectedFrequencies = bNLLowExpFreq;

                                fontStyle = ReportGridFontStyles.Regular;
                                if (!double.IsNaN(dRelPValue))
                                {
                                    if (dNLPValue <= dNonlinearityPThreshold)
                                    {
                                        fontStyle = ReportGridFontStyles.Bold;
                                    }
                                    string nonlinPValue = dNLPValue.ToString("F", nf);
                                    if (bNLLowExpFreq)
                                    {
                                        nonlinPValue += "*";
                                    }
                                    reportgrid.Write(nonlinPValue, ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Normal, null, fontStyle, null, null);
                                }
                                else
                                {
                                    reportgrid.Write("N/A", ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                                }
                                // The same test is repeated on the natural log of each category
                                // value; its p-value is used only to choose the suggested form and
                                // is not written to the report.
                                double dLogNLChiSq = StatisticalFunctions.NonlinearityChiSquare(adValues.Select(d => Math.Log(d)).ToArray(), adTaskIVCounts, adExpProbByIVCat, out bool bLogNLLowExpFreq);
                                double dLogNLPValue = StatisticalFunctions.ChiSquaredC(dLogNLChiSq, iNumCats - 2);

                                // Both fits must be rejected, using a strict comparison, to
                                // suggest part-worths. Otherwise the form with the larger p-value
                                // wins: with a threshold of 0.05, a linear p of 0.01 and a log p
                                // of 0.20 give "Log-Linear". A NaN p-value fails every comparison
                                // here and so leads to "Linear".
                                if ((dNLPValue < dNonlinearityPThreshold) && (dLogNLPValue < dNonlinearityPThreshold))
                                {
                                    ivResult.SuggestedFunctionalForm = "Part-Worth";
                                    reportgrid.Write("Part-Worth", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                                }
                                else if (dNLPValue < dLogNLPValue)
                                {
                                    ivResult.SuggestedFunctionalForm = "Log-Linear";
                                    reportgrid.Write("Log-Linear", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                                }
                                else
                                {
                                    ivResult.SuggestedFunctionalForm = "Linear";
                                    reportgrid.Write("Linear", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                                }
                            }
                            reportgrid.LineFeed(1);

                            iv_results.Add(ivResult);
                        }
                        reportgrid.LineFeed(1);

                        dvResult.IndependentVariables = iv_results.ToArray();
                        results.Add(dvResult);
                        // Cancellation is checked once per dependent-variable category, after its
                        // block is written.
                        if (progress.CheckForCancel())
                        {
                            throw new OperationCanceledException();
                        }
                    }
                    reportgrid.LineFeed(1);
                }

                // Written once under all summary blocks, explaining every "*" added above.
                if (bLowExpectedFreqUsed)
                {
                    reportgrid.Write("*Warning: Chi-Square test may be unreliable.  An expected frequency is less than 5.", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                }

                // Now display the detailed results.
                int iNumTabs = 0;
                // The detail-pass progress total is the number of independent-variable entries
                // across all stored results, one step each.
                foreach (Result r in results)
                {
                    iNumTabs += r.IndependentVariables.Count();
                }

                progress.SetParameters(0, iNumTabs, 1);
                progress.SetPosition(0, "");

                foreach (Result r in results)
                {
                    // Each stored dependent-variable category gets its own tab, named by its label
                    // without the prefix, for example "Brand, A".
                    reportgrid.AddTab(r.DVLabel.Replace("Dependent variable: ", ""));

                    reportgrid.Write("Effect of Independent Variables on Dependent Variables", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Bold, null, null); reportgrid.LineFeed(1);
                    reportgrid.Write("(Counts for levels of independent variables associated with selection of dependent variables)", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.NoWrap, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(2);

                    reportgrid.Write(r.DVLabel, ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Bold, null, null); reportgrid.LineFeed(1);

                    reportgrid.NextColumn(1);

                    reportgrid.Write("Choice Probability", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                    // Stored as a fraction and shown as a percentage, so 0.25 is written as 25.
                    reportgrid.Write(r.ChoiceProbability * 100, ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(2);

                    foreach (Result.SubResult s in r.IndependentVariables)
                    {
                        progress.IncrementPosition(string.Format("Generating detailed report for [{0}] and [{1}]...", r.DVLabel.Replace("Dependent variable: ", ""), s.IVLabel));

                        reportgrid.NextColumn(1);

                        reportgrid.Write(string.Format("Choice probability by categories of {0}", s.IVLabel), ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Border, null, ReportGridFontStyles.Bold, null, null); reportgrid.LineFeed(1);
                        // Each category's probability is multiplied by 100 and written at the
                        // report precision, so 0.25 shows as 25.
                        for (int iCatIndex = 0; iCatIndex < s.CategoryLabels.Length; ++iCatIndex)
                        {
                            reportgrid.NextColumn(1);
                            reportgrid.Write(s.CategoryLabels[iCatIndex], ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                            reportgrid.Write(s.ChoiceProbabilities[iCatIndex] * 100, ReportGridContentType.Text, precision, ReportGridAlignment.Center, ReportGridCellStyles.Border, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(1);
                        }
                        reportgrid.LineFeed(1);

                        reportgrid.NextColumn(1);
                        reportgrid.Write("Relationship Chi-Square", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                        // Formatted with the cloned culture, so it uses the report precision; the
                        // "*" marks a low expected frequency, as in the summary.
                        string val = s.RelationshipChiSquare.ToString("F", nf);
                        if (s.RelLowExpectedFrequencies)
                        {
                            val += "*";
                        }
                        reportgrid.Write(val, ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(1);

                        reportgrid.NextColumn(1);
                        reportgrid.Write("Degrees of freedom", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                        reportgrid.Write(s.RelationshipDF, ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(1);

                        reportgrid.NextColumn(1);
                        reportgrid.Write("P-value", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                        // Written as a raw number at the report precision, so a NaN p-value
                        // appears here as the value itself rather than the one-category note used
                        // in the summary.
                        reportgrid.Write(s.RelationshipPValue, ReportGridContentType.Text, precision, ReportGridAlignment.Center, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(2);

                        reportgrid.NextColumn(1);
                        reportgrid.Write("Non-Linearity Chi-Square", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                        // Reads the infinity sentinels set in the summary pass to choose the note;
                        // only a real statistic gets its degrees of freedom and p-value rows.
                        if (s.NonLinearityChiSquare == double.NegativeInfinity)
                        {
                            // Cannot calculate non-linearity with only two categories.
                            reportgrid.Write("(N/A, Only 2 categories)", ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(1);
                        }
                        else if (s.NonLinearityChiSquare == double.PositiveInfinity)
                        {
                            // Cannot calculate on a variable with no assigned values.
                            reportgrid.Write("(No assigned category values)", ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(1);
                        }
                        else
                        {
                            val = s.NonLinearityChiSquare.ToString("F", nf);
                            if (s.NLLowExpectedFrequencies)
                            {
                                val += "*";
                            }
                            reportgrid.Write(val, ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(1);

                            reportgrid.NextColumn(1);
                            reportgrid.Write("Degrees of freedom", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                            reportgrid.Write(s.NonLinearityDF, ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(1);

                            reportgrid.NextColumn(1);
                            reportgrid.Write("P-value", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                            reportgrid.Write(s.NonLinearityPValue, ReportGridContentType.Text, precision, ReportGridAlignment.Center, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(2);
                        }

                        reportgrid.NextColumn(1);
                        reportgrid.Write("Suggested Functional Form", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Normal, null, ReportGridFontStyles.Regular, null, null);
                        reportgrid.Write(s.SuggestedFunctionalForm, ReportGridContentType.Text, null, ReportGridAlignment.Center, ReportGridCellStyles.Border, null, ReportGridFontStyles.Regular, null, null); reportgrid.LineFeed(2);
                    }

                    // Cancellation is also checked once per detail tab; tabs already written stay
                    // in the grid.
                    if (progress.CheckForCancel())
                    {
                        throw new OperationCanceledException();
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // This runs on normal completion, on cancellation (which is caught and ignored
                // above) and on any other exception, which still propagates afterwards. The grid
                // is closed only if it was opened, and the progress meter is always ended.
                if (bRGBeginCalled)
                {
                    reportgrid.FinishedWriting();
                }
                progress.End();
            }
        }
    }
}
