/*
 * Simulates, for one MBC scenario, which combination of dependent-variable choices each respondent
 * makes, and reports weighted shares of those combinations. SimulateAsync first selects the
 * dependent variables that have a utility set and whose conditions on other variables are met. It
 * then codes the scenario's variable values and reads one utility provider and one coefficient
 * transformation per variable. Next it loops over respondents, turning utilities into logit shares
 * per variable, taking a choice per variable, blanking choices whose dependency condition fails,
 * and keeping each respondent's most frequent combination. The totals, the settings and optional
 * per-respondent results are written to the report grid, while CacheRespondentData and the
 * MaskInvalidDVs overloads read the _dependencies and _availableDVs state that SimulateAsync
 * builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Analysis.Mathematics;
using BRASATEC.Analysis.Mathematics.Statistics;
using BRASATEC.Analysis.Utilities.Abstractions;
using BRASATEC.Data.VariableCoding.Core;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Desktop.Legacy.Progress;
using BRASATEC.Extensions.Comparers;
using BRASATEC.Extensions.Core;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Data.Demographics.Abstractions;
using BRASATEC.Shared.ReportGrid.Abstractions;

namespace BRASATEC.Analysis.Mbc.Simulation
{
    /// <summary> 
    /// Performs a simulation to predict counts of combinations of dependent (i.e. include) variables.
    /// </summary>
    internal class CombinatorialChoiceSimulator : SimulatorBase, ISimulator
    {
        /// <summary>
        /// Set from the tasklist argument during SimulateAsync and read by CacheRespondentData to
        /// decide which tasks count toward a respondent's observed combinations.
        /// </summary>
        private ITaskListInfo _taskList;
        /// <summary>
        /// Maps respondent ID to that respondent's most frequent combination, with one entry per
        /// available dependent variable in ascending variable order and -1 for a masked choice; it
        /// is filled only when individual results are requested.
        /// </summary>
        private readonly Dictionary<string, int[]> _individualResults = new Dictionary<string, int[]>();

        /// <summary>
        /// Contains every respondent's probabilities by utility, draw, and utility set
        /// Note that currently this is only needed if there are dependencies
        /// </summary>
        private readonly Dictionary<int, ModelRespShares> _modelRespShares = new Dictionary<int, ModelRespShares>();
        /// <summary>
        /// Holds share vectors for a single dependent variable, keyed by respondent and draw, so a
        /// variable conditioned on another dependent variable can read that variable's shares for
        /// the same respondent and draw.
        /// </summary>
        private class ModelRespShares
        {
            /// <summary>
            /// Stores data in an data structure that mimics [Respondent][Draw][UtilitySet] --> double[] shares
            /// </summary>
            private readonly Dictionary<string, Dictionary<int, double[]>> _respondents = new Dictionary<string, Dictionary<int, double[]>>();

            /// <summary>
            /// Sets the value for specific respondent, draw, and set combination
            /// </summary>
            public void Set(string resp, int draw, double[] adProbabilities)
            {
                // Creates the inner per-draw dictionary on first use for a respondent; a later Set
                // for the same respondent and draw replaces the earlier vector.
                if (!_respondents.ContainsKey(resp)) _respondents[resp] = new Dictionary<int, double[]>();
                _respondents[resp][draw] = adProbabilities;                
            }

            /// <summary>
            /// Gets the value for a specific respondent, draw, and set combination
            /// </summary>
            public double[] Get(string resp, int draw)
            {
                // Throws KeyNotFoundException when the respondent or draw was never stored, so the
                // dependency variable's shares must be Set before they are requested.
                return _respondents[resp][draw];
            }

            /// <summary>
            /// Query to test if an respondent exists in the base dictionary
            /// </summary>
            public bool IsRespondentAvailable(string resp)
            {
                return _respondents.ContainsKey(resp);
            }
        }

        /// <summary>
        /// Average utilities per dependent variable, taken from reading its utility set and used in
        /// place of individual utilities for respondents the provider has no record of.
        /// </summary>
        private readonly Dictionary<int, double[]> _meanUtilities = new Dictionary<int, double[]>();
        /// <summary>
        /// Maps each available dependent variable that has a condition to the index of the variable
        /// it depends on; it is rebuilt on every call.
        /// </summary>
        private readonly Dictionary<int, int> _dependencies = new Dictionary<int, int>();
        /// <summary>
        /// Per respondent, how often each combination of dependent-variable codes appears in that
        /// respondent's included tasks; it is built only for weighted draws and used to weight each
        /// simulated combination.
        /// </summary>
        private readonly Dictionary<string, CombinationCountSet> _individualCounts = new Dictionary<string, CombinationCountSet>();

        /// <summary>
        /// Indices of the dependent variables taking part in this simulation; first kept in
        /// calculation order for the share loops, then sorted ascending before reporting so that
        /// position j matches element j of every key-ordered choice vector.
        /// </summary>
        private List<int> _availableDVs = new List<int>();

        /// <summary>
        /// The locale decides how scenario values are parsed by IsNumber throughout the simulation.
        /// </summary>
        public CombinatorialChoiceSimulator(System.Globalization.CultureInfo locale)
        {
            this.Locale = locale;
        }

        /// <summary>
        /// Runs the whole simulation for one scenario and writes its report; a user cancel ends it
        /// quietly, and any other exception is rethrown with the scenario label prefixed to its
        /// message.
        /// </summary>
        public async Task SimulateAsync(
            BRASATEC.Desktop.Licensing.LicenseManager.ILicenseManager licenseManager,
            MBCScenario scenario,
            IVariableInfo varinfo,
            INettedVariableInfo netinfo,
            IData datainfo,
            IDemographicData demoinfo,
            ITaskListInfo tasklist,
            IUtilityManager utilinfo,
            IReportGrid reportgrid,
            int precision,
            IProgressMeter progress)
        {
            using (var timer = new BRASATEC.Diagnostics.Core.TraceTimer("CombinatorialChoiceSimulator.Simulate"))
            {
                try
                {
                    try
                    {
                        ScenarioOption option = scenario.Option;

                        // Both collections are cleared so that nothing from an earlier scenario
                        // run leaks into this one.
                        this._availableDVs.Clear();
                        this._individualResults.Clear();

                        List<string> warnings = new List<string>();

                        // A dependent variable is included only when the scenario names a utility
                        // set for it; if it has a condition, the condition variable must not be
                        // N/A and, when that variable is numeric and independent, its value must
                        // be one of the allowed categories.
                        foreach (int dv in varinfo.DependentVariables)
                        {
                            string utilitySet = scenario.Settings.GetUtilitySet(dv);

                            if (!String.IsNullOrEmpty(utilitySet))
                            {
                                if (varinfo.DoesDependencyExist(dv))
                                {
                                    int depVarIndex = varinfo.GetDependencyVariable(dv);
                                    // An N/A condition variable drops the dependent variable
                                    // without adding any warning.
                                    if (option.Variables[depVarIndex].Value == ScenarioOptionValue.NotAvailable)
                                    {
                                        continue; // ignore dependent variable if dependency variable is N/A
                                    }
                                    else if (option.Variables[depVarIndex].Value.IsNumber(this.Locale)
                                      && varinfo.GetVariableType(depVarIndex) == MbcVariableType.Independent)
                                    {
                                        double value = option.Variables[depVarIndex].NumericValue;
                                        // Dependency categories are zero-based indices while
                                        // scenario values are one-based, so each is shifted by
                                        // one; for example categories {0, 2} become {1.0, 3.0},
                                        // and a scenario value of 2 then excludes the variable
                                        // with a warning.
                                        double[] categories = varinfo.GetDependencyCategories(dv).Select(i => i + 1.0).ToArray();
                                        // ignore dependent variable if dependency variable value is invalid
                                        if (!categories.Contains(value))
                                        {
                                            warnings.Add(String.Format("The variable '{0}' was not included in simulation.  The variable has a condition on another variable that was not met in the scenario specification.", varinfo.GetVariableLabel(dv)));
                                            continue;
                                        }
                                    }
                                }

                                _availableDVs.Add(dv);
                            }
                        }

                        _taskList = tasklist;

                        this._dependencies.Clear();
                        // Only the dependencies of variables that survived the selection above are
                        // recorded.
                        if (varinfo.DoDependenciesExist)
                        {
                            foreach (int v in _availableDVs.Where(v => varinfo.DoesDependencyExist(v)))
                            {
                                _dependencies[v] = varinfo.GetDependencyVariable(v);
                            }
                        }
                        
                        // Initialize receives the scenario and data after the available variables
                        // and dependencies are set, so this call must stay after them.
                        Initialize(licenseManager, scenario, varinfo, datainfo, demoinfo, progress);
                        // The share loops read the stored shares of a variable's dependency for
                        // the same respondent and draw, so this order must place each dependency
                        // before the variables that depend on it.
                        this._availableDVs = ComputeModelCalculationOrder(_availableDVs).ToList();


                        // One coded entry per model variable, built from the scenario values and
                        // later passed to Build.Code for every utility set.
                        double[] coded = new double[VariableInfo.VariableCount];
                        for (int i = 0; i < coded.Length; i++)
                        {
                            // Formula values are not supported; the NotSupportedException is
                            // caught below and rethrown with the scenario label.
                            if (FormulaBase.IsMatch(option.Variables[i].Value))
                            {
                                throw new NotSupportedException();
                            }
                            else
                            {
                                if (String.IsNullOrEmpty(option.Variables[i].Value) || option.Variables[i].Value == ScenarioOptionValue.NotAvailable)
                                {
                                    // Empty and N/A values are coded as double.Epsilon rather than
                                    // zero, while values that are neither empty, N/A nor numeric
                                    // stay at the array default of zero.
                                    coded[i] = double.Epsilon;
                                }
                                else if (option.Variables[i].Value.IsNumber(this.Locale))
                                {
                                    double value = option.Variables[i].NumericValue;

                                    if (VariableInfo.GetVariableType(i) == MbcVariableType.Independent)
                                    {
                                        // Values outside the variable's category range are still
                                        // coded, but a warning is added to the report.
                                        if (value.IsExtrapolatedValue(VariableInfo.GetVariableCategoryValues(i).ToArray()))
                                        {
                                            warnings.Add(String.Format("Warning: The value specified for '{0}' is an extrapolated value.", VariableInfo.GetVariableLabel(i)));
                                        }

                                        coded[i] = value.ToCode(VariableInfo.GetVariableCategoryValues(i).ToArray());
                                    }
                                    else if (VariableInfo.GetVariableType(i) == MbcVariableType.IndependentContinuous)
                                    {
                                        // Continuous variables are used as entered, with no
                                        // mapping onto category values.
                                        coded[i] = value;
                                    }
                                }
                            }
                        }

                                         
                        Dictionary<int, IUtilityProviderInfo> utilityProviders = new Dictionary<int, IUtilityProviderInfo>();
                        Dictionary<int, double[][]> coefTransformations = new Dictionary<int, double[][]>();
                        // Stays -1 until a provider exposing draws is read; every later draws
                        // provider must report the same count.
                        int drawCount = -1;

                        progress.EnableVisualProgress(true);
                        // One progress step per dependent variable while the utility runs are
                        // read.
                        progress.SetParameters(0, _availableDVs.Count, 1);
                        int current = 0;

                        foreach (int dv in _availableDVs)
                        {
                            progress.SetPosition(++current, string.Format("Scenario {0}: Reading {1}...", scenario.Label, scenario.Settings.GetUtilitySet(dv)));
                            // Point estimates read utilities conditional on the hierarchical run,
                            // while both draw modes read the hierarchical run itself.
                            var result = await ReadUtilitySetAsync(
                                utilinfo,
                                scenario.Settings.GetUtilitySet(dv),
                                Scenario.Settings.DrawType == CombinatorialDrawType.PointEstimates ?
                                    UtilityType.ConditionalOnHierarchical : UtilityType.Hierarchical).ConfigureAwait(false);

                            var provider = result.provider;
                            double[] utilities = result.average;
                            _meanUtilities[dv] = utilities;

                            // Aggregate runs give no per-respondent utilities, so the simulation
                            // stops with an error.
                            if (provider.UtilityType == UtilityType.Aggregate)
                            {
                                throw new Exception("Combinatorial simulations require individual-level or utility draws from an HB utility run.");
                            }

                            var drawsInfo = provider as IUtilityDrawsProvider;
                            if (drawsInfo != null)
                            {
                                if (drawCount == -1)
                                {
                                    drawCount = drawsInfo.DrawCount;
                                }
                                else if (drawCount != drawsInfo.DrawCount)
                                {
                                    throw new Exception("Combinatorial simulations require all utility runs to have the same number of draws.");
                                }
                            }

                            utilityProviders[dv] = provider;

                            // The transformation is a matrix built from the coded scenario and
                            // this utility set's model; multiplying it by a utility vector later
                            // gives one value per alternative.
                            coefTransformations[dv] = BRASATEC.Analysis.Build.Mbc.Build.Code(coded, this.VariableInfo, ReadModel(utilinfo, scenario.Settings.GetUtilitySet(dv)));

                            // Each variable gets a new share store on every call, replacing any
                            // store from an earlier run.
                            _modelRespShares[dv] = new ModelRespShares();
                        }

                        // Reset the progress meter so it can be updated as we perform the combination counts
                        progress.EnableVisualProgress(true);
                        // One progress step per respondent during counting.
                        progress.SetParameters(0, IDs.Count, 1);
                        progress.SetPosition(0, "");

                        // Accumulates, across respondents, the summed weights of each respondent's
                        // most frequent combination; total holds the sum of all weights and is the
                        // denominator for the reported probabilities.
                        CombinationCountSet counts = new CombinationCountSet();
                        double total = 0;

                        // IDs and Weights are parallel lists, so Weights[index] belongs to
                        // IDs[index].
                        for (int index = 0; index < IDs.Count; index++)
                        {
                            // For each respondent
                            string currentResp = IDs[index];
                            progress.IncrementPosition(String.Format("Scenario {0}: Simulating respondent {1}...", scenario.Label, currentResp));

                            // Counts combinations for this respondent alone, over all draws or
                            // over the single point-estimate pass.
                            CombinationCountSet respCounts = new CombinationCountSet();

                            switch (Scenario.Settings.DrawType)
                            {
                                case CombinatorialDrawType.WeightedDraws:
                                case CombinatorialDrawType.Draws:

                                    // Each draw yields one choice per variable and therefore one
                                    // combination; if no provider exposed draws, drawCount is
                                    // still -1 and this loop counts nothing.
                                    for (int drawNum = 0; drawNum < drawCount; drawNum++)
                                    {
                                        Dictionary<int, int> choices = new Dictionary<int, int>();

                                        foreach (int dv in _availableDVs)
                                        {
                                            var drawsProvider = utilityProviders[dv] as IUtilityDrawsProvider;
                                            var respIds = await drawsProvider.GetRespondentIdsAsync().ConfigureAwait(false);

                                            // Respondents missing from this provider fall back to
                                            // the mean utilities; the shares are the logit of the
                                            // transformed utilities scaled by the exponent, e.g.
                                            // values [1, 0] with exponent 1 give exp [2.718, 1]
                                            // and shares [0.731, 0.269].
                                            double[] utilities = respIds.Contains(currentResp)
                                                ? (await drawsProvider.GetDrawAsync(currentResp, drawNum).ConfigureAwait(false)).Utilities
                                                : _meanUtilities[dv];                                            double[] adProbabilities = (coefTransformations[dv]
                                                .Multiply(utilities)).Multiply(scenario.Settings.Exponent).Exp().Normalize();

                                            // Restrict based on dependencies
                                            if (_dependencies.ContainsKey(dv))
                                            {
                                                // The dependency variable's shares, summed over this
                                                // variable's allowed categories, scale its shares;
                                                // e.g. dependency shares [0.5, 0.3, 0.2] with
                                                // allowed categories {0, 1} sum to 0.8, so shares
                                                // [0.6, 0.4] become [0.48, 0.32].
                                                if (varinfo.GetVariableType(_dependencies[dv]) == MbcVariableType.Dependent)
                                                {
                                                    // if a variable is dependent on a numeric aggregate variable, factor in the
                                                    //   probability that combination occurs
                                                    double condProb = _modelRespShares[_dependencies[dv]].Get(currentResp, drawNum).Where((d, i) => varinfo.GetDependencyCategories(dv).Contains(i)).Sum();
                                                    for (int i = 0; i < adProbabilities.Length; i++)
                                                    {
                                                        adProbabilities[i] = adProbabilities[i] * condProb;
                                                    }
                                                }
                                            }
                                            // Stored after scaling, so any variable depending on
                                            // this one reads the already conditioned shares for
                                            // this draw.
                                            _modelRespShares[dv].Set(currentResp, drawNum, adProbabilities);

                                            choices[dv] = adProbabilities.FirstChoice();
                                        }

                                        // mask dependent choices based on independ choices
                                        this.MaskInvalidDVs(ref choices);

                                        // Ordering by variable index lets position j match the
                                        // j-th variable once _availableDVs is sorted for the
                                        // report. With weighted draws each combination adds the
                                        // log of the respondent's observed count of it plus two,
                                        // read from _individualCounts, which must already hold
                                        // this respondent; e.g. a count of 0 adds ln 2 ≈ 0.69 and
                                        // a count of 3 adds ln 5 ≈ 1.61, so combinations the
                                        // respondent chose in tasks weigh more, while
                                        // equal-weighted draws add 1 each.
                                        int[] individualDependantChoice = choices.OrderBy(x => x.Key).Select(x => x.Value).ToArray();

                                        // add combination to count set for calculating individual results
                                        if (Scenario.Settings.DrawType == CombinatorialDrawType.WeightedDraws)
                                            respCounts[individualDependantChoice] += Math.Log(_individualCounts[currentResp][individualDependantChoice] + 2); //2 is used to handle zero count stuff;
                                        else
                                            respCounts[individualDependantChoice]++;

                                    }
                                    break;

                                // Point estimates make one pass per respondent and store the
                                // shares under draw 0, which is where dependent variables in this
                                // mode look them up.
                                case CombinatorialDrawType.PointEstimates:
                                    Dictionary<int, int> meanUtilitiesChoice = new Dictionary<int, int>();

                                    foreach (int dv in _availableDVs)
                                    {
                                        var consProvider = utilityProviders[dv] as IUtilityProvider; // all utility providers are RUM as of right now
                                        // Respondents absent from this provider's respondent IDs
                                        // use the mean utilities; the share calculation matches
                                        // the draw path.
                                        var respIds = await consProvider.GetRespondentIdsAsync().ConfigureAwait(false);
                                        double[] utilities = respIds.Contains(currentResp)
                                            ? (await consProvider.GetUtilitiesAsync(currentResp).ConfigureAwait(false)).Utilities
                                            : _meanUtilities[dv];
                                        double[] adProbabilities = (coefTransformations[dv].Multiply(utilities)).Multiply(scenario.Settings.Exponent).Exp().Normalize();

                                        // Restrict based on dependencies
                                        if (_dependencies.ContainsKey(dv))
                                        {
                                            if (varinfo.GetVariableType(_dependencies[dv]) == MbcVariableType.Dependent)
                                            {
                                                // if a variable is dependent on a numeric aggregate variable, factor in the
                                                //   probability that combination occurs
                                                double condProb = _modelRespShares[_dependencies[dv]].Get(currentResp, 0).Where((d, i) => varinfo.GetDependencyCategories(dv).Contains(i)).Sum();
                                                for (int i = 0; i < adProbabilities.Length; i++)
                                                {
                                                    adProbabilities[i] = adProbabilities[i] * condProb;
                                                }
                                            }
                                        }
                                        _modelRespShares[dv].Set(currentResp, 0, adProbabilities);

                                        meanUtilitiesChoice[dv] = adProbabilities.FirstChoice();
                                    }

                                    // mask dependent choices based on independ choices
                                    this.MaskInvalidDVs(ref meanUtilitiesChoice);

                                    // A single pass gives exactly one combination with count 1,
                                    // which is then this respondent's maximum.
                                    respCounts[meanUtilitiesChoice.OrderBy(x => x.Key).Select(x => x.Value).ToArray()]++;
                                    break;
                            }

                            // Each respondent adds its weight to one combination only, its most
                            // frequent one; e.g. with weights 1, 1 and 2 and the third respondent
                            // alone on combination A, A is reported as 2 / 4 = 0.5.
                            counts[respCounts.GetMaxCombination()] += Weights[index];
                            total += Weights[index];

                            // If the user wants to report individual-level results, store them for later
                            if (scenario.Settings.SaveIndividualResults)
                            {
                                // _individualResults is cleared at the start of each call, so only
                                // respondents from this run are kept in it.
                                _individualResults[currentResp] = respCounts.GetMaxCombination();
                            }

                            // Check for a user cancel against the progress bar (we're not sitting around idle)
                            if (progress.CheckForCancel()) throw new OperationCanceledException();
                        }

                        // Sort DVs for output
                        _availableDVs.Sort();

                        reportgrid.AddTab(scenario.Label);
                        reportgrid.Write("Simulation Settings:", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
                        reportgrid.LineFeed();

                        // The label is written only beside the first utility run; each later run
                        // moves one column so its name lines up under the first.
                        bool first = true;
                        foreach (int dv in _availableDVs)
                        {
                            if (first)
                            {
                                reportgrid.Write("Utility Runs:", ReportGridContentType.Text, null, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                                first = false;
                            }
                            else
                            {
                                reportgrid.NextColumn();
                            }

                            reportgrid.Write(scenario.Settings.GetUtilitySet(dv), ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold);
                            reportgrid.LineFeed();
                        }

                        reportgrid.Write("Method:", ReportGridContentType.Text, null, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                        switch (scenario.Settings.DrawType)
                        {
                            case CombinatorialDrawType.WeightedDraws:
                                reportgrid.Write("Weighted Draws");
                                break;
                            case CombinatorialDrawType.Draws:
                                reportgrid.Write("Equal-Weighted Draws");
                                break;
                            case CombinatorialDrawType.PointEstimates:
                                reportgrid.Write("Point Estimates");
                                break;
                        }
                        reportgrid.LineFeed();

                        reportgrid.Write("Respondent Filters:", ReportGridContentType.Text, null, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                        // The filter summary and respondent count appear only when a filter is
                        // enabled and demographic data exists; IDs.Count is the number of
                        // respondents used in the counting loop.
                        if (scenario.Settings.RespondentFilterInfo != null && scenario.Settings.RespondentFilterInfo.Enabled && demoinfo.IsDemographicDataAvailable)
                        {
                            reportgrid.Write(Scenario.Settings.RespondentFilterInfo.GetFilterSummary(false, new DemographicVariableInfoAdapter(demoinfo)));
                            reportgrid.LineFeed();
                            reportgrid.Write("Number of included respondents:", ReportGridContentType.Text, null, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                            reportgrid.Write(IDs.Count);
                        }
                        else
                        {
                            reportgrid.Write("None");
                        }
                        reportgrid.LineFeed();

                        reportgrid.Write("Respondent Weighted by:", ReportGridContentType.Text, null, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                        // The weighting variable is one-based with 0 meaning none, so 1 is
                        // subtracted to get the demographic index.
                        int wtVar = scenario.Settings.RespondentWeightInfo.WeightingVariable;
                        if (wtVar != 0 && demoinfo.IsDemographicDataAvailable)
                        {
                            reportgrid.Write(demoinfo.GetDemographicLabel(wtVar - 1));
                        }
                        else
                        {
                            reportgrid.Write("None");
                        }
                        reportgrid.LineFeed();

                        reportgrid.Write("Combinations to Report:", ReportGridContentType.Text, null, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                        reportgrid.Write(scenario.Settings.NumCombinationsToDisplay);

                        reportgrid.LineFeed(2);

                        SimulationReportGenerator.FormatMenu(Scenario.Option, reportgrid, precision, VariableInfo, Locale);

                        reportgrid.LineFeed();
                        reportgrid.Write("Simulation Results:", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
                        reportgrid.LineFeed(2);

                        foreach (string warning in warnings)
                        {
                            reportgrid.Write(warning, ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold);
                            reportgrid.LineFeed();
                        }

                        reportgrid.Write("Combination", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Underline, null, ReportGridFontStyles.Bold);
                        reportgrid.Write("Probability", ReportGridContentType.Text, null, ReportGridAlignment.Right, ReportGridCellStyles.Underline | ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
                        reportgrid.LineFeed();

                        progress.EnableVisualProgress(true);
                        // Progress steps are set for every combination, although the loop below
                        // can stop early at the display limit.
                        progress.SetParameters(0, counts.Pairs.Count(), 1);
                        progress.SetPosition(0, "");

                        int percount = 0;
                        // Pairs come in descending order of summed weight, so the most common
                        // combinations are written first.
                        foreach (var item in counts.Pairs)
                        {
                            progress.IncrementPosition(String.Format("Scenario {0}: Generating combinations report...", scenario.Label));

                            // The flag becomes true once the first variable's row of this
                            // combination is written, so the probability appears only on that
                            // first row.
                            bool first1stDVofCombination = false;
                            for (int j = 0; j < _availableDVs.Count; j++)
                            {
                                string label = VariableInfo.GetVariableLabel(_availableDVs[j]);
                                string value = "N/A";
                                // A masked choice of -1 is shown as N/A instead of a category
                                // label.
                                if (item.Key[j] >= 0)
                                {
                                    value = VariableInfo.GetVariableCategoryLabel(_availableDVs[j], item.Key[j]);
                                }

                                reportgrid.Write(String.Format("[{0}] {1}", label, value), ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold);

                                if (!first1stDVofCombination)
                                {
                                    first1stDVofCombination = true;
                                    // Share of all respondent weight, e.g. 2.0 out of a total of
                                    // 4.0 writes 0.5 at the requested precision.
                                    double percentage = item.Value / total;
                                    reportgrid.Write(percentage, ReportGridContentType.Text, precision, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                                }
                                reportgrid.LineFeed();
                            }

                            reportgrid.LineFeed();

                            if (progress.CheckForCancel()) throw new OperationCanceledException();

                            // The limit is checked after writing, so at least one combination is
                            // written even when the limit is zero or less.
                            if (++percount >= scenario.Settings.NumCombinationsToDisplay) break;
                        }

                        reportgrid.LineFeed();

                        // Dump Individual-level output if the user wants it
                        if (scenario.Settings.SaveIndividualResults)
                        {
                            reportgrid.AddTab(String.Format("{0} Individual Results (Labels Output)", scenario.Label));

                            reportgrid.Write("Respondent", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Underline | ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
                            foreach (int indDV in _availableDVs)
                            {
                                reportgrid.Write(VariableInfo.GetVariableLabel(indDV), ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Underline | ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
                            }
                            reportgrid.LineFeed();

                            progress.EnableVisualProgress(true);
                            progress.SetParameters(0, _individualResults.Count, 1);
                            progress.SetPosition(0, "");

                            // Category labels are fetched once per variable instead of once per
                            // respondent cell.
                            Dictionary<int, string[]> dictCatLabels = new Dictionary<int, string[]>();
                            foreach (int indDV in _availableDVs)
                            {
                                dictCatLabels[indDV] = VariableInfo.GetVariableCategoryLabels(indDV).ToArray();
                            }

                            foreach (string respondent in _individualResults.Keys)
                            {
                                progress.IncrementPosition(String.Format("Scenario {0}: Generating individual results for respondent {1}...", scenario.Label, respondent));

                                reportgrid.Write(respondent, ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold);
                                // Positions in the stored vector follow the sorted _availableDVs,
                                // so choices[q] belongs to _availableDVs[q].
                                int[] choices = _individualResults[respondent];
                                for (int q = 0; q < _availableDVs.Count; q++)
                                {
                                    if (choices[q] >= 0)
                                    {
                                        reportgrid.Write(dictCatLabels[_availableDVs[q]][choices[q]]);
                                    }
                                    else
                                    {
                                        reportgrid.Write("N/A");
                                    }
                                }
                                reportgrid.LineFeed();

                                if (progress.CheckForCancel()) throw new OperationCanceledException();
                            }

                            // Dump Individual-level output if the user wants it
                            reportgrid.AddTab(String.Format("{0} Individual Results (Numeric Output)", scenario.Label));

                            reportgrid.Write("Respondent", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Underline | ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
                            foreach (int indDV in _availableDVs)
                            {
                                reportgrid.Write(VariableInfo.GetVariableLabel(indDV), ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Underline | ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
                            }

                            reportgrid.LineFeed();

                            progress.EnableVisualProgress(true);
                            progress.SetParameters(0, _individualResults.Count, 1);
                            progress.SetPosition(0, "");

                            foreach (string respondent in _individualResults.Keys)
                            {
                                progress.IncrementPosition(String.Format("Scenario {0}: Generating individual results for respondent {1}...", scenario.Label, respondent));

                                reportgrid.Write(respondent, ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold);
                                int[] choices = _individualResults[respondent];
                                for (int q = 0; q < _availableDVs.Count; q++)
                                {
                                    if (choices[q] >= 0)
                                    {
                                        // Choices are zero-based indices, so one is added to
                                        // report category numbers starting at 1.
                                        reportgrid.Write(choices[q] + 1);
                                    }
                                    else
                                    {
                                        reportgrid.Write("N/A");
                                    }
                                }
                                reportgrid.LineFeed();

                                if (progress.CheckForCancel()) throw new OperationCanceledException();
                            }
                        }
                    }
                    finally
                    {
                        // Runs before the catches below, so the progress meter and timer are
                        // closed whether the run finishes, is cancelled or fails.
                        progress.End();
                        timer.Finish();
                    }

                }
                catch (OperationCanceledException)
                {
                    // The user cancelled; we just stop everything (our work is done)
                }
                catch (Exception ex)
                {
                    // Wrapping keeps the original exception as the inner exception while naming
                    // the scenario in the message.
                    throw new Exception(String.Format("Scenario {0}: {1}", scenario.Label, ex.Message), ex);
                }
            }
        }

        /// <summary>
        /// Maps a combination, one code per available variable, to an accumulated count or weight.
        /// </summary>
        private class CombinationCountSet
        {
            /// <summary>
            /// Keys are freshly built arrays at each lookup, so counting relies on this comparer
            /// matching keys by their contents rather than by reference.
            /// </summary>
            private readonly Dictionary<int[], double> _counts = new Dictionary<int[], double>(new Int32ArrayComparer());

            public double this[int[] key]
            {
                get
                {
                    // Missing combinations read as 0, so ++ and += on a new combination start from
                    // zero.
                    if (!this._counts.ContainsKey(key)) return 0;
                    return this._counts[key];
                }
                set { this._counts[key] = value; }
            }

            /// <summary>
            /// Ordered by descending value, so callers see the largest combinations first.
            /// </summary>
            public IEnumerable<KeyValuePair<int[], double>> Pairs
            {
                get
                {
                    return this._counts.OrderByDescending(p => p.Value);
                }
            }

            /// <summary>
            /// Returns the combination with the highest value; ties are broken by a Random seeded
            /// from the sum of all values, so the pick depends only on that seed and the order of
            /// the tied entries. Max on an empty set throws, so at least one combination must have
            /// been counted first.
            /// </summary>
            public int[] GetMaxCombination()
            {
                KeyValuePair<int[], double>[] max = _counts.Where(p => p.Value == _counts.Values.Max()).ToArray();
                if (max.Length == 1) return max[0].Key;

                // Calculate a random index into the array (only concatenate the keys if we have to)
                double sum = _counts.Values.Sum();
                // The sum is brought into int range for the seed, and small sums are multiplied by
                // 100 so that, e.g., sums 3.5 and 3.6 give seeds 350 and 360 instead of both
                // converting to 4.
                if (sum > int.MaxValue)
                {
                    sum %= int.MaxValue;
                }
                else if (sum < 100)
                {
                    sum *= 100;
                }

                var rng = new Random(Convert.ToInt32(sum));
                return max[rng.Next(max.Length)].Key;
            }
        }

        /// <summary>
        /// For weighted draws only, records per respondent how often each combination of
        /// dependent-variable codes appears across included tasks, relying on _dependencies,
        /// _availableDVs and _taskList already being set. A task is skipped when any dependency's
        /// conditioning variable is independent and the task shows a value different from the
        /// scenario's, or when reading the scenario value throws FormatException.
        /// </summary>
        protected override void CacheRespondentData(Respondent resp)
        {
            if (Scenario.Settings.DrawType == CombinatorialDrawType.WeightedDraws)
            {
                _individualCounts[resp.RespondentID] = new CombinationCountSet();
                for (int i = 0; i < resp.Tasks.Length; i++)
                {
                    if (_taskList.GetIncludeTask(i))
                    {
                        int[] colCombination;

                        // only include this task if it has correct choices specified in depedency section
                        if (_dependencies.Count > 0)
                        {
                            // Here include means the task is skipped; it becomes true when a
                            // conditioning value does not match the scenario.
                            bool include = false;
                            foreach (int dep in _dependencies.Keys)
                            {
                                int depV = _dependencies[dep];

                                try
                                {
                                    if (VariableInfo.GetVariableType(depV) == MbcVariableType.Independent && Scenario.Option.Variables[depV].NumericValue != resp.Tasks[i].Variables[depV])
                                    {
                                        include = true;
                                    }
                                }
                                catch (FormatException)
                                {
                                    include = true;
                                }
                            }
                            if (include) continue;
                        }

                        // Task values of the available variables, taken in ascending variable
                        // index, are one-based and become zero-based codes; e.g. values 3 and 1
                        // give [2, 0] before masking.
                        colCombination = MaskInvalidDVs(resp.Tasks[i].Variables.Where((v, index) => _availableDVs.Contains(index)).Select(
                            d => Convert.ToInt32(d) - 1)).ToArray();
                        _individualCounts[resp.RespondentID][colCombination]++;
                    }
                }

            }
        }

        /// <summary>
        /// Sets a dependent variable's choice to -1 when the choice made for the variable it
        /// depends on is not one of its allowed categories; e.g. variable 5 depending on variable 3
        /// with categories {0, 1} is masked when variable 3 chose 2.
        /// </summary>
        private void MaskInvalidDVs(ref Dictionary<int, int> dicVector)
        {
            // Nothing needs masking when no dependency points at another available variable.
            if (_dependencies.Where(p => this._availableDVs.Contains(p.Value)).Count() == 0)
                return;

            // Keys are copied to a list because entries are changed inside the loop, which would
            // break direct enumeration of the dictionary.
            foreach (int k in dicVector.Keys.ToList())
            {
                // Only dependencies on variables present in this vector are checked; a condition
                // on a variable outside the vector is left alone here.
                if (this._dependencies.ContainsKey(k) && dicVector.Keys.Contains(this._dependencies[k]))
                {

                    var depVar = this._dependencies[k];

                    if (!VariableInfo.GetDependencyCategories(k).Contains(dicVector[depVar]))
                        dicVector[k] = -1;
                }
            }
        }

        /// <summary>
        /// Positional form of the masking, used for observed task combinations: position i belongs
        /// to _availableDVs[i], and the dependency's position is found with IndexOf.
        /// </summary>
        private IEnumerable<int> MaskInvalidDVs(IEnumerable<int> colCombination)
        {
            int[] descrCombination = colCombination.ToArray();

            if (this._dependencies.Where(p => this._availableDVs.Contains(p.Value)).Count() > 0)
            {
                for (int i = 0; i < this._availableDVs.Count; i++)
                {
                    int var = this._availableDVs[i];
                    if (this._dependencies.ContainsKey(var) && this._availableDVs.Contains(this._dependencies[var]))
                    {
                        int depVar = this._dependencies[var];
                        int[] cats = VariableInfo.GetDependencyCategories(var);

                        // k is the position of the dependency variable in the same vector, so the
                        // check reads that variable's code.
                        int k = this._availableDVs.IndexOf(depVar);

                        if (!cats.Contains(descrCombination[k]))
                            descrCombination[i] = -1;
                    }
                }
            }

            // Returns a new array and leaves the input sequence unchanged.
            return descrCombination;
        }
    }
}
