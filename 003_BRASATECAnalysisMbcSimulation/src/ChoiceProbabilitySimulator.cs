/*
 * Runs one market-simulation scenario over the dependent variables of a study and writes the
 * results to a report grid. SimulateAsync first builds a coded menu from the scenario's option.
 * For each dependent variable that has a utility set, it reads utilities and sends them to a draw,
 * point-estimate or aggregate simulation, depending on the kind of provider returned. Each of
 * these turns utilities into choice probabilities and stores a SimulationModel in _simModels, and
 * a model that depends on another dependent variable reads that variable's stored model. Netted
 * variables are then summed from the stored models, and ReportResults reads every result
 * dictionary to lay out the report. GetShare and GetNettedShare read the stored results
 * afterwards.
 */
using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Analysis.Mathematics;
using BRASATEC.Analysis.Mathematics.Statistics;
using BRASATEC.Analysis.Utilities.Abstractions;
using BRASATEC.Analysis.Utilities.Providers.Aggregate.Csv;
using BRASATEC.Analysis.Utilities.Providers.Draws.Csv;
using BRASATEC.Data.Demographics.Abstractions;
using BRASATEC.Data.VariableCoding.Core;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Models;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Legacy.Progress;
using BRASATEC.Desktop.Licensing.LicenseManager;
using BRASATEC.Diagnostics.Core;
using BRASATEC.Extensions.Core;
using BRASATEC.Shared.ReportGrid.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BRASATEC.Desktop.Data.RespondentFilterInfo;
using BRASATEC.Desktop.Data.RespondentWeightInfo;
using BRASATEC.Extensions.Comparers;

namespace BRASATEC.Analysis.Mbc.Simulation
{
    /// <summary>
    /// Holds the results of SimulateAsync in the dictionaries below; IDs, Weights, VariableInfo,
    /// Scenario, Locale and Initialize are inherited from SimulatorBase.
    /// </summary>
    internal class ChoiceProbabilitySimulator : SimulatorBase, ISimulator
    {
        /// <summary>
        /// Keyed by dependent variable index. A null value means simulation was tried and gave up,
        /// with its reason in _failureReason when one was set. A missing key means the variable had
        /// no utility set, or its provider matched no simulation path. GetShare, the netted loop
        /// and ReportResults each check both cases.
        /// </summary>
        private readonly Dictionary<int, SimulationModel> _simModels = new Dictionary<int, SimulationModel>();
        /// <summary>
        /// Maps respondent ID to dependent variable to probability array, filled only when
        /// SaveIndividualResults is on. Draw models store each respondent's average over draws
        /// here. The rows of the individual results tab are read from this dictionary.
        /// </summary>
        private readonly Dictionary<string, Dictionary<int, double[]>> _individualResults = new Dictionary<string, Dictionary<int, double[]>>();
        /// <summary>
        /// Mean utilities per dependent variable from ReadUtilitySetAsync. They replace a
        /// respondent's own utilities when the provider has no record for that ID, so every ID in
        /// IDs still gets probabilities.
        /// </summary>
        private readonly Dictionary<int, double[]> _meanUtilities = new Dictionary<int, double[]>();
        /// <summary>
        /// Text written in the report when a dependent variable's model is null; cleared at the
        /// start of each SimulateAsync.
        /// </summary>
        private readonly Dictionary<int, string> _failureReason = new Dictionary<int, string>();
        /// <summary>
        /// Total respondent weight per dependent variable. Aggregate models store NaN here, and
        /// ReportResults uses that to tell logit runs from HB runs when checking that weighted
        /// totals agree.
        /// </summary>
        private readonly Dictionary<int, double> _sumRespWeights = new Dictionary<int, double>();
        /// <summary>
        /// Netted variable label to the weighted mean of its summed category probabilities. The
        /// matching standard error sits under the same label in _nettedVarStdErrs, and is NaN when
        /// an aggregate model fed the net.
        /// </summary>
        private readonly Dictionary<string, double> _nettedVarShares = new Dictionary<string, double>();
        private readonly Dictionary<string, double> _nettedVarStdErrs = new Dictionary<string, double>();

        /// <summary>
        /// Simulated result for one dependent variable. Aggregate models fill only Shares.
        /// Point-estimate and draw models also keep one probability array per respondent and draw
        /// in _respondents.
        /// </summary>
        private class SimulationModel
        {
            private Dictionary<string, Dictionary<int, double[]>> _respondents = new Dictionary<string, Dictionary<int, double[]>>();

            public UtilityType UtilityType { get; set; }
            public double[] Shares { get; set; }
            public double[] StandardErrors { get; set; }

            /// <summary>
            /// Draw count used when the netted loop averages a model. It is zero for aggregate and
            /// one for point estimates. For other models it is the number of draws stored for the
            /// first respondent; the draw loops Set every respondent for every draw, so all
            /// respondents hold the same count.
            /// </summary>
            public int NumDraws
            {
                get
                {
                    if (UtilityType == UtilityType.Aggregate)
                    {
                        return 0;
                    }
                    if (UtilityType == UtilityType.ConditionalOnHierarchical)
                    {
                        return 1;
                    }
                    if (_respondents.Count > 0)
                    {
                        return _respondents.Values.First().Count;
                    }
                    return 0;
                }
            }

            /// <summary>
            /// Keeps the array itself, not a copy, so later in-place changes by the caller show
            /// through Get. Setting the same respondent and draw twice replaces the earlier array.
            /// </summary>
            public void Set(string resp, int draw, double[] adProbabilities)
            {
                if (!_respondents.ContainsKey(resp))
                {
                    _respondents[resp] = new Dictionary<int, double[]>();
                }
                _respondents[resp][draw] = adProbabilities;
            }

            /// <summary>
            /// For aggregate models the respondent and draw are ignored and the shared Shares array
            /// is returned. Otherwise, a respondent or draw that was never Set makes the dictionary
            /// indexer throw KeyNotFoundException, so callers check IsRespondentAvailable where
            /// absence is possible.
            /// </summary>
            public double[] Get(string resp, int draw)
            {
                if (UtilityType == UtilityType.Aggregate)
                {
                    return Shares;
                }
                return _respondents[resp][draw];
            }

            public bool IsRespondentAvailable(string resp)
            {
                return _respondents.ContainsKey(resp);
            }
        }

        /// <summary>
        /// Locale decides how the scenario's variable values are tested as numbers in
        /// SimulateAsync.
        /// </summary>
        public ChoiceProbabilitySimulator(CultureInfo locale)
        {
            Locale = locale;
        }

        /// <summary>
        /// The simulated share of the given categories of a dependent variable, after
        /// SimulateAsync; NaN when that variable was not simulated.
        /// </summary>
        internal double GetShare(int dv, IEnumerable<int> categories)
        {
            SimulationModel model;
            // Covers both a dependent variable that was never simulated and one stored as null
            // after a failed dependency.
            if (!_simModels.TryGetValue(dv, out model) || model == null)
            {
                return double.NaN;
            }
            // Example: Shares [0.2, 0.5, 0.3] with categories {0, 2} gives 0.5. An empty category
            // list gives 0, and an index beyond Shares throws IndexOutOfRangeException.
            return categories.Sum(c => model.Shares[c]);
        }

        /// <summary>
        /// The simulated share of a netted variable, after SimulateAsync; NaN when it was not
        /// computed.
        /// </summary>
        internal double GetNettedShare(string label)
        {
            double share;
            // Also NaN for nets skipped with a warning, either for having no categories or because
            // a dependent variable was unavailable.
            return _nettedVarShares.TryGetValue(label, out share) ? share : double.NaN;
        }

        /// <summary>
        /// Runs the whole scenario: it builds the menu, simulates each dependent variable,
        /// optionally computes netted variables, then writes the report. Cancellation from the
        /// progress meter returns normally to the caller. Any other exception is rethrown with the
        /// scenario label, and the progress meter is ended in every case.
        /// </summary>
        public async Task SimulateAsync(ILicenseManager licenseManager, MBCScenario scenario, IVariableInfo varinfo, INettedVariableInfo netinfo,
            IData datainfo, IDemographicData demoinfo, ITaskListInfo tasklist, IUtilityManager utilinfo,
            BRASATEC.Shared.ReportGrid.Abstractions.IReportGrid reportgrid, int precision, IProgressMeter progress)
        {
            using TraceTimer trace = new TraceTimer("ChoiceProbabilitySimulator.Simulate", false);
            try
            {
                // Sets up the inherited state from these arguments; every step below reads that
                // state, so this call must come first.
                Initialize(licenseManager, scenario, varinfo, datainfo, demoinfo, progress);

                // Only failure reasons and weight totals are reset here; _simModels entries are
                // overwritten per dependent variable as each is simulated.
                _failureReason.Clear();
                _sumRespWeights.Clear();

                List<string> lstWarnings = new List<string>();

                // Set up the decoded design matrix of the menu
                double[] adMenu = new double[VariableInfo.VariableCount];
                ScenarioOption o = scenario.Option;
                for (int iVar = 0; iVar < adMenu.Length; iVar++)
                {
                    if (o.Variables[iVar].IsFormula)
                    {
                        // Caught by the general handler below and rethrown with the scenario
                        // label, so a formula value stops the whole scenario.
                        throw new NotSupportedException();
                    }
                    if (string.IsNullOrEmpty(o.Variables[iVar].Value) || o.Variables[iVar].IsNotAvailable)
                    {
                        adMenu[iVar] = double.Epsilon;
                        continue;
                    }
                    // The number test follows Locale; only values passing it reach the type checks
                    // below.
                    if (o.Variables[iVar].Value.IsNumber(Locale, false))
                    {
                        double dValue = o.Variables[iVar].NumericValue;
                        if (VariableInfo.GetVariableType(iVar) ==  MbcVariableType.Independent)
                        {
                            // Warn if the specified value is an extrapolated value not directly supported by the data:
                            if (ValueCodeMapping.IsExtrapolatedValue(dValue, VariableInfo.GetVariableCategoryValues(iVar).ToArray()))
                            {
                                lstWarnings.Add(string.Format("Warning: The value specified for '{0}' is an extrapolated value.",
                                    VariableInfo.GetVariableLabel(iVar)));
                            }

                            // The code from ToCode is what the dependency checks compare: in them,
                            // a menu code equals a zero-based category index plus one.
                            adMenu[iVar] = ValueCodeMapping.ToCode(dValue, VariableInfo.GetVariableCategoryValues(iVar).ToArray());
                        }
                        else if (VariableInfo.GetVariableType(iVar) == MbcVariableType.IndependentContinuous)
                        {
                            adMenu[iVar] = dValue;
                        }
                    }
                }

                // Simulate the models in dependency order:
                List<int> lstAvailableDVs = ComputeModelCalculationOrder(VariableInfo.DependentVariables.Where(dv => { return !String.IsNullOrEmpty(scenario.Settings.GetUtilitySet(dv)); })).ToList();
                int count = lstAvailableDVs.Count;
                progress.EnableVisualProgress(true);
                // One progress step per dependent variable simulated.
                progress.SetParameters(0, count, 1);
                int pos = 0;
                // Set when any draw or point-estimate model is simulated. ReportResults uses it to
                // show HB settings or N/A.
                bool bHBRuns = false;
                foreach (int iDV in lstAvailableDVs)
                {
                    progress.SetPosition(++pos, string.Format("Scenario {0}: Simulating {1}...", scenario.Label, VariableInfo.GetVariableLabel(iDV)));
                    (IUtilityProviderInfo utils, double[] meanUtilities) = await ReadUtilitySetAsync(utilinfo, scenario.Settings.GetUtilitySet(iDV),
                        Scenario.Settings.UsePointEstimates ? UtilityType.ConditionalOnHierarchical : UtilityType.Hierarchical).ConfigureAwait(false);
                    IModel model = ReadModel(utilinfo, scenario.Settings.GetUtilitySet(iDV));

                    // Must be stored before the simulate call, which falls back to these means for
                    // respondents without utilities.
                    _meanUtilities[iDV] = meanUtilities;

                    // Draw providers are tested first. A provider of neither kind, or an
                    // IUtilityProvider of another utility type, stores no model, and the report
                    // then shows the variable as unavailable for an unknown reason.
                    if (utils is IUtilityDrawsProvider)
                    {
                        await SimulateDrawModelAsync(adMenu, (IUtilityDrawsProvider)utils, model).ConfigureAwait(false);
                        bHBRuns = true;
                    }
                    else if (utils is IUtilityProvider)
                    {
                        if (utils.UtilityType == UtilityType.ConditionalOnHierarchical)
                        {
                            await SimulateIndividualModelAsync(adMenu, (IUtilityProvider)utils, model).ConfigureAwait(false);
                            bHBRuns = true;
                        }
                        else if (utils.UtilityType == UtilityType.Aggregate)
                        {
                            await SimulateAggregateModelAsync(adMenu, (IUtilityProvider)utils, model).ConfigureAwait(false);
                        }
                    }

                    // Checked only between dependent variables. The exception is swallowed by the
                    // catch below, so a cancelled run writes no report.
                    if (progress.CheckForCancel())
                    {
                        throw new OperationCanceledException();
                    }
                }

                // Optionally compute netted variables:
                if (Scenario.Settings.NettedVariableReport != NettedVariableReporting.DependentsOnly)
                {
                    List<string> lstVarLabels = netinfo.VariableLabels.ToList();
                    for (int iVar = 0; iVar < lstVarLabels.Count; iVar++)
                    {
                        NettedVariable var = netinfo.GetVariable(lstVarLabels[iVar]);
                        // A net with no categories is warned about and skipped, so it has no share
                        // and GetNettedShare returns NaN for it.
                        if ((var.Categories == null) || (var.Categories.Length == 0))
                        {
                            lstWarnings.Add(string.Format("Warning: The netted variable '{0}' has no categories of dependent variables specified and was not computed.", var.Label));
                            continue;
                        }

                        // Warn if any of the needed simulation models were not available:
                        bool noFailures = true;
                        // Stops at the first category whose dependent variable has no model or a
                        // null one; any such gap skips the whole net.
                        for (int iCat = 0; (iCat < var.Categories.Length) && noFailures; iCat++)
                        {
                            if (!_simModels.ContainsKey(var.Categories[iCat].Variable) || (_simModels[var.Categories[iCat].Variable] == null))
                            {
                                noFailures = false;
                            }
                        }
                        if (!noFailures)
                        {
                            lstWarnings.Add(string.Format(
                                "Warning: The netted variable '{0}' could not be computed because one or more corresponding dependent variables were not available.",
                                var.Label));
                            continue;
                        }

                        // Weighted sums of each respondent's netted value and of its square, used
                        // for the mean and variance below.
                        double dAmount = 0;
                        double dAmountSquared = 0;
                        double dTotalWeight = 0;
                        // Set when any category comes from an aggregate model, which has no spread
                        // across respondents. The net's standard error is then stored as NaN.
                        bool bTotalIndList = false;
                        for (int iResp = 0; iResp < IDs.Count; iResp++)
                        {
                            string strResp = IDs[iResp];

                            // Adds this respondent's probability over every listed category, which
                            // may come from different dependent variables. Example: an aggregate
                            // share of 0.2 for one category plus an HB draw average of 0.3 for
                            // another gives 0.5.
                            double dNettedSum = 0;
                            foreach (var strVarCat in var.Categories)
                            {
                                SimulationModel model = _simModels[strVarCat.Variable];

                                switch (model.UtilityType)
                                {
                                    case UtilityType.Aggregate:
                                        // Aggregate models give every respondent the same overall
                                        // share.
                                        dNettedSum += model.Shares[strVarCat.Category];
                                        bTotalIndList = true;
                                        break;
                                    case UtilityType.ConditionalOnHierarchical:
                                        double[] simArray = null;
                                        // Point-estimate models hold one array per respondent at
                                        // draw 0. A respondent not in the model falls back to the
                                        // model's overall shares.
                                        if (model.IsRespondentAvailable(strResp))
                                        {
                                            simArray = model.Get(strResp, 0);
                                        }
                                        else
                                        {
                                            simArray = model.Shares;
                                        }
                                        dNettedSum += simArray[strVarCat.Category];
                                        break;
                                    case UtilityType.Hierarchical:
                                        // Averages this category's probability over the model's
                                        // stored draws. Example: two draws giving 0.3 and 0.5 add
                                        // 0.4. Models scaled by a point-estimate dependency hold
                                        // one draw, so NumDraws is 1 for them.
                                        if (model.IsRespondentAvailable(strResp))
                                        {
                                            double dIndNetSum = 0;
                                            for (int iDraw = 0; iDraw < model.NumDraws; iDraw++)
                                            {
                                                double[] adIndResp = model.Get(strResp, iDraw);
                                                dIndNetSum += adIndResp[strVarCat.Category];
                                            }
                                            dNettedSum += dIndNetSum / model.NumDraws;
                                        }
                                        else
                                        {
                                            dNettedSum += model.Shares[strVarCat.Category];
                                        }
                                        break;
                                    default:
                                        // Only the three utility types above are handled.
                                        throw new Exception("Invalid utility type");
                                }
                            }

                            dAmount += dNettedSum * Weights[iResp];
                            dAmountSquared += dNettedSum * dNettedSum * Weights[iResp];
                            dTotalWeight += Weights[iResp];
                        }

                        // Mean and population variance as E[x²] − E[x]². Example: two respondents
                        // of weight 1 with netted values 0.2 and 0.6 give mean 0.4, mean square
                        // 0.2 and variance 0.04, so the standard error is sqrt(0.04 / 2) ≈ 0.141.
                        // The variance is divided by the respondent count, not by the total
                        // weight. A total weight of zero makes the mean NaN.
                        dAmount /= dTotalWeight;
                        dAmountSquared /= dTotalWeight;
                        dAmountSquared -= dAmount * dAmount;
                        double dStdErr = 0;
                        if (dAmountSquared != 0)
                        {
                            dStdErr = Math.Sqrt(dAmountSquared / IDs.Count);
                        }

                        _nettedVarShares[var.Label] = dAmount;
                        // A NaN here is written as N/A in the netted table.
                        _nettedVarStdErrs[var.Label] = bTotalIndList ? double.NaN : dStdErr;
                    }
                }

                // Format the data as a text report:
                ReportResults(adMenu, lstAvailableDVs.OrderBy(i => i), lstWarnings, demoinfo, reportgrid, precision, progress, bHBRuns);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                // Keeps the original exception as InnerException and puts the scenario label in
                // front of its message.
                throw new Exception(string.Format("Scenario {0}: {1}", scenario.Label, e.Message), e);
            }
            finally
            {
                // Runs on success, cancellation and failure alike, so the progress display is
                // always closed.
                progress.End();
                trace.Finish();
            }
        }

        protected override void CacheRespondentData(Respondent resp)
        {
        }

        /// <summary>
        /// Simulate a single utility model computed by ChoiceModelUtil using the "individual" file format
        /// </summary>
        /// <param name="adMenu"></param>
        /// <param name="utils"></param>
        /// <param name="model"></param>
        private async Task SimulateIndividualModelAsync(double[] adMenu, IUtilityProvider utils, IModel model, 
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Decides whether a point-estimate model can be simulated for this menu; the draw path
            // has the same rules.
            using (TraceTimer trace = new TraceTimer("ChoiceProbabilitySimulator.SimulateDrawModel", false))
            {
                // A model with no dependency always runs.
                if (VariableInfo.DoesDependencyExist(model.DependentVariable))
                {
                    int iConditionalVariable = 0;
                    int[] aiConditionalCategories = null;
                    VariableInfo.GetDependency(model.DependentVariable, ref iConditionalVariable, ref aiConditionalCategories);

                    // When the dependency is on an independent variable, the menu alone decides:
                    // the model runs only if the menu's code for that variable, minus one, is one
                    // of the required categories. Otherwise the model is stored as null with a
                    // reason.
                    if (VariableInfo.GetVariableType(iConditionalVariable) ==  MbcVariableType.Independent)
                    {
                        // Example: menu code 2.0 becomes category index 1, and with required
                        // categories {1, 3} the model runs. A menu entry of double.Epsilon
                        // converts to 0 and gives −1, which matches no category.
                        if (aiConditionalCategories.Contains(Convert.ToInt32(adMenu[iConditionalVariable]) - 1))
                        {
                            await SimulateIndividualModelNoDependenciesAsync(adMenu, utils, model, cancellationToken).ConfigureAwait(false);
                        }
                        else
                        {
                            // The failure reason lists the required categories by label, joined
                            // with commas.
                            string strCategories = string.Join(",", aiConditionalCategories.Select(c => VariableInfo.GetVariableCategoryLabel(iConditionalVariable, c)));
                            _failureReason[model.DependentVariable] = string.Format("Dependency on '{0}' [categories {1}]", VariableInfo.GetVariableLabel(iConditionalVariable), strCategories);
                            _simModels[model.DependentVariable] = null;
                        }
                    }
                    else
                    {
                        // Any other dependency type, such as another dependent variable, takes the
                        // path that scales by that variable's stored per-respondent probabilities.
                        await SimulateIndividualModelWithDependenciesAsync(adMenu, utils, model, cancellationToken).ConfigureAwait(false);
                    }
                }
                else
                {
                    await SimulateIndividualModelNoDependenciesAsync(adMenu, utils, model, cancellationToken).ConfigureAwait(false);
                }

                trace.Finish();
            }
        }

        /// <summary>
        /// Computes one probability array per respondent from that respondent's point estimates or
        /// from the mean utilities. It then takes the weighted mean share and standard error per
        /// choice.
        /// </summary>
        private async Task SimulateIndividualModelNoDependenciesAsync(double[] adMenu, IUtilityProvider utils, IModel model, 
            CancellationToken cancellationToken)
        {
            SimulationModel simmodel = new SimulationModel { UtilityType = UtilityType.ConditionalOnHierarchical };
            // Coded design matrix of the menu for this model. X·u gives one utility per row, so
            // the row count is the number of choices and sizes every per-choice array.
            double[][] aadX = BRASATEC.Analysis.Build.Mbc.Build.Code(adMenu, VariableInfo, model);
            double[] adShares = new double[aadX.RowCount()];
            double[] adSqShares = new double[aadX.RowCount()];
            double[] adStdErr = new double[aadX.RowCount()];
            double dSumRespWeights = 0;

            IEnumerable<string> respondentIdsFromUtilities = await utils.GetRespondentIdsAsync(cancellationToken).ConfigureAwait(false);
            for (int resp = 0; resp < IDs.Count; resp++)
            {
                string id = IDs[resp];

                double[] adUtils = null;
                // IDs missing from the provider use this model's mean utilities.
                if (respondentIdsFromUtilities.Contains(id))
                {
                    adUtils = (await utils.GetUtilitiesAsync(id, cancellationToken).ConfigureAwait(false)).Utilities;
                }
                else
                {
                    adUtils = _meanUtilities[model.DependentVariable];
                }

                // Logit probabilities: X·u gives each choice's utility, which is multiplied by the
                // scenario exponent, exponentiated and passed to Normalize. Example: X·u of 1.0
                // and 0.0 with exponent 2 become 2.0 and 0.0, then about 7.39 and 1.0 before
                // normalizing.
                double[] adProbabilities = AnalysisFunctions.Normalize(
                                    MathFunctions.Exp(
                                        MathFunctions.Multiply(LinearAlgebra.Multiply(aadX, adUtils), Scenario.Settings.Exponent)));
                // Stored as draw 0, so netted variables and dependent models read the respondent's
                // array with Get(id, 0).
                simmodel.Set(id, 0, adProbabilities);

                if (Scenario.Settings.SaveIndividualResults)
                {
                    if (!_individualResults.ContainsKey(id))
                    {
                        _individualResults[id] = new Dictionary<int, double[]>();
                    }
                    _individualResults[id][model.DependentVariable] = adProbabilities;
                }

                // Accumulates weighted probability and weighted squared probability per choice,
                // used for the mean and variance.
                for (int iChoice = 0; iChoice < adShares.Length; iChoice++)
                {
                    adShares[iChoice] += adProbabilities[iChoice] * Weights[resp];
                    adSqShares[iChoice] += adProbabilities[iChoice] * adProbabilities[iChoice] * Weights[resp];
                }

                dSumRespWeights += Weights[resp];
            }

            // Same mean and variance steps as the netted variables. Example: weights 1 and 1 with
            // probabilities 0.2 and 0.6 give share 0.4 and standard error about 0.141. An empty
            // respondent list makes every share 0/0 = NaN.
            for (int i = 0; i < adShares.Length; i++)
            {
                adShares[i] /= dSumRespWeights;
                adSqShares[i] /= dSumRespWeights;
                adSqShares[i] -= adShares[i] * adShares[i];
                if (adSqShares[i] != 0)
                {
                    adStdErr[i] = Math.Sqrt(adSqShares[i] / IDs.Count);
                }
            }

            simmodel.Shares = adShares;
            simmodel.StandardErrors = adStdErr;
            _simModels[model.DependentVariable] = simmodel;
            // Read by ReportResults when checking that weighted respondent totals agree across
            // runs.
            _sumRespWeights[model.DependentVariable] = dSumRespWeights;
        }

        /// <summary>
        /// Point-estimate model whose probabilities are scaled, per respondent, by that
        /// respondent's total probability on the required categories of the variable it depends on.
        /// The dependency must already be in _simModels; a null entry stores this model as null
        /// with a reason.
        /// </summary>
        private async Task SimulateIndividualModelWithDependenciesAsync(double[] adMenu, IUtilityProvider utils, IModel model, 
            CancellationToken cancellationToken)
        {
            int iConditionalVariable = 0;
            int[] aiConditionalCategories = null;
            VariableInfo.GetDependency(model.DependentVariable, ref iConditionalVariable, ref aiConditionalCategories);

            // The indexer throws KeyNotFoundException if the dependency has no entry at all, which
            // the calculation order is meant to prevent. A null entry is handled just below.
            var conditionalmodel = _simModels[iConditionalVariable];
            if (conditionalmodel == null)
            {
                _simModels[model.DependentVariable] = null;
                _failureReason[model.DependentVariable] = string.Format("Dependency on '{0}', which was not simulated.", VariableInfo.GetVariableLabel(iConditionalVariable));
                return;
            }

            // Typed Hierarchical but with one draw per respondent, so NumDraws is 1 and the netted
            // loop averages over that single array.
            SimulationModel simmodel = new SimulationModel { UtilityType = UtilityType.Hierarchical };
            double[][] aadX = BRASATEC.Analysis.Build.Mbc.Build.Code(adMenu, VariableInfo, model);
            double[] adShares = new double[aadX.RowCount()];
            double[] adSqShares = new double[aadX.RowCount()];
            double[] adStdErr = new double[aadX.RowCount()];
            double dSumRespWeights = 0;

            IEnumerable<string> respondentIdsFromUtilities = await utils.GetRespondentIdsAsync(cancellationToken).ConfigureAwait(false);
            for (int resp = 0; resp < IDs.Count; resp++)
            {
                string id = IDs[resp];
                
                double[] adUtils = null;
                if (respondentIdsFromUtilities.Contains(id))
                {
                    adUtils = (await utils.GetUtilitiesAsync(id, cancellationToken).ConfigureAwait(false)).Utilities;
                }
                else
                {
                    adUtils = _meanUtilities[model.DependentVariable];
                }

                double[] adProbabilities = AnalysisFunctions.Normalize(
                                    MathFunctions.Exp(
                                        MathFunctions.Multiply(LinearAlgebra.Multiply(aadX, adUtils), Scenario.Settings.Exponent)));
                // Set keeps this same array, so the in-place scaling below also changes the stored
                // per-respondent probabilities.
                simmodel.Set(id, 0, adProbabilities);

                // Sums the dependency's probabilities for this respondent over the required
                // categories. Example: [0.5, 0.3, 0.2] with categories {0, 2} gives 0.7, so each
                // probability here is multiplied by 0.7. For an aggregate dependency, Get returns
                // its overall shares.
                double dSum = conditionalmodel.Get(id, 0).Where((d, i) => aiConditionalCategories.Contains(i)).Sum();
                for (int i = 0; i < adProbabilities.Length; i++)
                {
                    adProbabilities[i] *= dSum;
                }

                if (Scenario.Settings.SaveIndividualResults)
                {
                    if (!_individualResults.ContainsKey(id))
                    {
                        _individualResults[id] = new Dictionary<int, double[]>();
                    }
                    // Saved after scaling, so the individual tab shows the joint probability, not
                    // the conditional one.
                    _individualResults[id][model.DependentVariable] = adProbabilities;
                }

                for (int iChoice = 0; iChoice < adShares.Length; iChoice++)
                {
                    adShares[iChoice] += adProbabilities[iChoice] * Weights[resp];
                    adSqShares[iChoice] += adProbabilities[iChoice] * adProbabilities[iChoice] * Weights[resp];
                }

                dSumRespWeights += Weights[resp];
            }
            for (int i = 0; i < adShares.Length; i++)
            {
                adShares[i] /= dSumRespWeights;
                adSqShares[i] /= dSumRespWeights;
                adSqShares[i] -= adShares[i] * adShares[i];
                if (adSqShares[i] != 0)
                {
                    adStdErr[i] = Math.Sqrt(adSqShares[i] / IDs.Count);
                }
            }

            simmodel.Shares = adShares;
            simmodel.StandardErrors = adStdErr;
            _simModels[model.DependentVariable] = simmodel;
            _sumRespWeights[model.DependentVariable] = dSumRespWeights;
        }

        /// <summary>
        /// Simulate a single utility model computed by ChoiceModelUtil using the "draw" file format
        /// </summary>
        /// <param name="adMenu"></param>
        /// <param name="utils"></param>
        /// <param name="model"></param>
        private async Task SimulateDrawModelAsync(double[] adMenu, IUtilityDrawsProvider utils, IModel model, 
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Same dependency rules as SimulateIndividualModelAsync, sending work to the
            // draw-based simulations instead.
            using (TraceTimer trace = new TraceTimer("ChoiceProbabilitySimulator.SimulateDrawModel", false))
            {
                if (VariableInfo.DoesDependencyExist(model.DependentVariable))
                {
                    int iConditionalVariable = 0;
                    int[] aiConditionalCategories = null;
                    VariableInfo.GetDependency(model.DependentVariable, ref iConditionalVariable, ref aiConditionalCategories);

                    if (VariableInfo.GetVariableType(iConditionalVariable) ==  MbcVariableType.Independent)
                    {
                        // The menu code minus one is compared with zero-based categories, exactly
                        // as in the point-estimate path.
                        if (aiConditionalCategories.Contains(Convert.ToInt32(adMenu[iConditionalVariable]) - 1))
                        {
                            await SimulateDrawModelNoDependenciesAsync(adMenu, utils, model, cancellationToken).ConfigureAwait(false);
                        }
                        else
                        {
                            string strCategories = string.Join(",", aiConditionalCategories.Select(c => VariableInfo.GetVariableCategoryLabel(iConditionalVariable, c)));
                            _failureReason[model.DependentVariable] = string.Format("Dependency on '{0}' [categories {1}]", VariableInfo.GetVariableLabel(iConditionalVariable), strCategories);
                            _simModels[model.DependentVariable] = null;
                        }
                    }
                    else
                    {
                        await SimulateDrawModelWithDependenciesAsync(adMenu, utils, model, cancellationToken).ConfigureAwait(false);
                    }
                }
                else
                {
                    await SimulateDrawModelNoDependenciesAsync(adMenu, utils, model, cancellationToken).ConfigureAwait(false);
                }

                trace.Finish();
            }
        }

        /// <summary>
        /// For each respondent, computes probabilities for every draw, stores each under its draw
        /// index, and averages them. Shares and standard errors are then taken over these
        /// per-respondent averages, not over single draws.
        /// </summary>
        private async Task SimulateDrawModelNoDependenciesAsync(double[] adMenu, IUtilityDrawsProvider utils, IModel model, 
            CancellationToken cancellationToken = default(CancellationToken))
        {
            SimulationModel simmodel = new SimulationModel { UtilityType = UtilityType.Hierarchical };
            double[][] aadX = BRASATEC.Analysis.Build.Mbc.Build.Code(adMenu, VariableInfo, model);
            double[] adShares = new double[aadX.RowCount()];
            double[] adSqShares = new double[aadX.RowCount()];
            double[] adStdErr = new double[aadX.RowCount()];
            double dSumRespWeights = 0;

            IEnumerable<string> respondentIdsFromUtilities = await utils.GetRespondentIdsAsync(default(CancellationToken)).ConfigureAwait(false);
            for (int resp = 0; resp < IDs.Count; resp++)
            {
                double[] adProbabilityAvg = new double[aadX.RowCount()];

                string id = IDs[resp];

                // Respondents absent from the provider get the same mean utilities on every draw,
                // so all their draws are equal.
                for (int iDraw = 0; iDraw < utils.DrawCount; iDraw++)
                {
                    double[] adUtils = null;
                    if (respondentIdsFromUtilities.Contains(id))
                    {
                        adUtils = (await utils.GetDrawAsync(id, iDraw, default(CancellationToken)).ConfigureAwait(false)).Utilities;
                    }
                    else
                    {
                        adUtils = _meanUtilities[model.DependentVariable];
                    }

                    double[] adProbabilities = AnalysisFunctions.Normalize(
                                        MathFunctions.Exp(
                                            MathFunctions.Multiply(LinearAlgebra.Multiply(aadX, adUtils), Scenario.Settings.Exponent)));
                    // Each draw is kept so the netted loop and draw-based dependents can read it
                    // by draw index.
                    simmodel.Set(IDs[resp], iDraw, adProbabilities);

                    for (int i = 0; i < adProbabilities.Length; i++)
                    {
                        adProbabilityAvg[i] += adProbabilities[i];
                    }
                }

                // Example: draws giving 0.3 and 0.5 for a choice average to 0.4. A DrawCount of
                // zero leaves the draw loop empty and turns each average into 0/0 = NaN.
                for (int i = 0; i < adProbabilityAvg.Length; i++)
                {
                    adProbabilityAvg[i] /= utils.DrawCount;
                }

                if (Scenario.Settings.SaveIndividualResults)
                {
                    if (!_individualResults.ContainsKey(id))
                    {
                        _individualResults[IDs[resp]] = new Dictionary<int, double[]>();
                    }
                    // The individual tab gets the draw average, not any single draw.
                    _individualResults[IDs[resp]][model.DependentVariable] = adProbabilityAvg;
                }

                for (int iChoice = 0; iChoice < adShares.Length; iChoice++)
                {
                    adShares[iChoice] += adProbabilityAvg[iChoice] * Weights[resp];
                    adSqShares[iChoice] += adProbabilityAvg[iChoice] * adProbabilityAvg[iChoice] * Weights[resp];
                }

                dSumRespWeights += Weights[resp];
            }

            // Variance here is across respondents' draw averages, so spread between draws within a
            // respondent does not enter the standard error.
            for (int i = 0; i < adShares.Length; i++)
            {
                adShares[i] /= dSumRespWeights;
                adSqShares[i] /= dSumRespWeights;
                adSqShares[i] -= adShares[i] * adShares[i];
                if (adSqShares[i] != 0)
                {
                    adStdErr[i] = Math.Sqrt(adSqShares[i] / IDs.Count);
                }
            }

            simmodel.Shares = adShares;
            simmodel.StandardErrors = adStdErr;
            _simModels[model.DependentVariable] = simmodel;
            _sumRespWeights[model.DependentVariable] = dSumRespWeights;
        }

        /// <summary>
        /// Like the draw model without dependencies, except that each draw's probabilities are
        /// multiplied by the dependency's probability on the required categories, for the same
        /// respondent and draw, before averaging. The arrays stored per draw stay unscaled; only
        /// the averages carry the scaling.
        /// </summary>
        private async Task SimulateDrawModelWithDependenciesAsync(double[] adMenu, IUtilityDrawsProvider utils, IModel model, 
            CancellationToken cancellationToken = default(CancellationToken))
        {
            int iConditionalVariable = 0;
            int[] aiConditionalCategories = null;
            VariableInfo.GetDependency(model.DependentVariable, ref iConditionalVariable, ref aiConditionalCategories);

            var conditionalmodel = _simModels[iConditionalVariable];
            // A dependency that failed leaves this model null with a reason, and the report then
            // explains which variable blocked it.
            if (conditionalmodel == null)
            {
                _simModels[model.DependentVariable] = null;
                _failureReason[model.DependentVariable] = string.Format("Dependency on '{0}', which was not simulated.", VariableInfo.GetVariableLabel(iConditionalVariable));
                return;
            }

            SimulationModel simmodel = new SimulationModel { UtilityType = UtilityType.Hierarchical };
            double[][] aadX = BRASATEC.Analysis.Build.Mbc.Build.Code(adMenu, VariableInfo, model);
            double[] adShares = new double[aadX.RowCount()];
            double[] adSqShares = new double[aadX.RowCount()];
            double[] adStdErr = new double[aadX.RowCount()];
            double dSumRespWeights = 0;

            IEnumerable<string> respondentIdsFromUtilities = await utils.GetRespondentIdsAsync(default(CancellationToken)).ConfigureAwait(false);
            for (int resp = 0; resp < IDs.Count; resp++)
            {
                double[] adProbabilityAvg = new double[aadX.RowCount()];

                string id = IDs[resp];
                
                for (int iDraw = 0; iDraw < utils.DrawCount; iDraw++)
                {
                    double[] adUtils = null;
                    if (respondentIdsFromUtilities.Contains(id))
                    {
                        adUtils = (await utils.GetDrawAsync(id, iDraw, default(CancellationToken)).ConfigureAwait(false)).Utilities;
                    }
                    else
                    {
                        adUtils = _meanUtilities[model.DependentVariable];
                    }

                    double[] adProbabilities = AnalysisFunctions.Normalize(
                                        MathFunctions.Exp(
                                            MathFunctions.Multiply(LinearAlgebra.Multiply(aadX, adUtils), Scenario.Settings.Exponent)));
                    simmodel.Set(id, iDraw, adProbabilities);

                    // Pairs draw iDraw of this model with draw iDraw of the dependency; for an
                    // aggregate dependency, Get returns its shares on every draw. Example: masses
                    // 0.6 and 0.8 on two draws, each with probability 0.5, average to 0.35.
                    double dSum = conditionalmodel.Get(id, iDraw).Where((d, i) => aiConditionalCategories.Contains(i)).Sum();
                    for (int i = 0; i < adProbabilities.Length; i++)
                    {
                        adProbabilityAvg[i] += adProbabilities[i] * dSum;
                    }
                }

                for (int i = 0; i < adProbabilityAvg.Length; i++)
                {
                    adProbabilityAvg[i] /= utils.DrawCount;
                }

                if (Scenario.Settings.SaveIndividualResults)
                {
                    if (!_individualResults.ContainsKey(id))
                    {
                        _individualResults[id] = new Dictionary<int, double[]>();
                    }
                    // Saved after scaling and averaging, matching what goes into the shares below.
                    _individualResults[id][model.DependentVariable] = adProbabilityAvg;
                }

                for (int iChoice = 0; iChoice < adShares.Length; iChoice++)
                {
                    adShares[iChoice] += adProbabilityAvg[iChoice] * Weights[resp];
                    adSqShares[iChoice] += adProbabilityAvg[iChoice] * adProbabilityAvg[iChoice] * Weights[resp];
                }

                dSumRespWeights += Weights[resp];
            }
            for (int i = 0; i < adShares.Length; i++)
            {
                adShares[i] /= dSumRespWeights;
                adSqShares[i] /= dSumRespWeights;
                adSqShares[i] -= adShares[i] * adShares[i];
                if (adSqShares[i] != 0)
                {
                    adStdErr[i] = Math.Sqrt(adSqShares[i] / IDs.Count);
                }
            }

            simmodel.Shares = adShares;
            simmodel.StandardErrors = adStdErr;
            _simModels[model.DependentVariable] = simmodel;
            _sumRespWeights[model.DependentVariable] = dSumRespWeights;
        }

        /// <summary>
        /// Simulate a single utility model computed by ChoiceModelUtil using the "aggregate" file format
        /// </summary>
        /// <param name="adMenu"></param>
        /// <param name="utils"></param>
        /// <param name="model"></param>
        private async Task SimulateAggregateModelAsync(double[] adMenu, IUtilityProvider utils, IModel model)
        {
            SimulationModel simmodel = new SimulationModel { UtilityType = UtilityType.Aggregate };
            double[][] aadX = BRASATEC.Analysis.Build.Mbc.Build.Code(adMenu, VariableInfo, model);

            // Aggregate utilities are not per respondent, so no respondent ID is passed.
            UtilityRecord utilityRecord = await utils.GetUtilitiesAsync(null, default(CancellationToken)).ConfigureAwait(false);
            double[] adProbabilities = AnalysisFunctions.Normalize(
                                        MathFunctions.Exp(
                                            MathFunctions.Multiply(LinearAlgebra.Multiply(aadX, utilityRecord.Utilities), Scenario.Settings.Exponent)));

            if (VariableInfo.DoesDependencyExist(model.DependentVariable))
            {
                /* The following code assumes that the conditional model will always be simulated 
                 * before the current model.  That restriction has been placed on the entire 
                 * class (see the comment in the Simulate() function) and should not be protected
                 * within this function.
                 */
                double dConditionalProbability = GetConditionalProbability(adMenu, model.DependentVariable);

                // If the conditional was NaN, i.e. the model was not available, then place null into the list of simulated models:
                if (double.IsNaN(dConditionalProbability))
                {
                    _simModels[model.DependentVariable] = null;
                    return;
                }

                // Example: probabilities [0.6, 0.4] with conditional probability 0.7 give [0.42,
                // 0.28].
                adProbabilities = adProbabilities.Select(d => d * dConditionalProbability).ToArray();
            }

            // StandardErrors stays null here, and ReportResults skips the Std Err column for
            // aggregate models.
            simmodel.Shares = adProbabilities;
            _simModels[model.DependentVariable] = simmodel;
            // NaN marks a logit run in the weight totals checked by ReportResults.
            _sumRespWeights[model.DependentVariable] = double.NaN;
        }

        /// <summary>
        /// Returns the probability that the dependency holds for this menu, or NaN when it cannot;
        /// a reason is recorded only for dependent and independent types.
        /// </summary>
        private double GetConditionalProbability(double[] adMenu, int dv)
        {
            int iConditionalVariable = VariableInfo.GetDependencyVariable(dv);
            int[] aiConditionalCategories = VariableInfo.GetDependencyCategories(dv);

            switch (VariableInfo.GetVariableType(iConditionalVariable))
            {
                case  MbcVariableType.Dependent:
                    // Throws KeyNotFoundException if the dependency has no entry at all; a null
                    // entry falls through to NaN with a reason.
                    SimulationModel conditionalmodel = _simModels[iConditionalVariable];
                    if (conditionalmodel != null)
                    {
                        // Uses the dependency's overall shares, not per-respondent values.
                        // Example: shares [0.5, 0.3, 0.2] with categories {0, 2} give 0.7.
                        return conditionalmodel.Shares.Where((d, i) => aiConditionalCategories.Contains(i)).Sum();
                    }
                    _failureReason[dv] = string.Format("Dependency on '{0}', which was not simulated.", VariableInfo.GetVariableLabel(iConditionalVariable));
                    break;

                case  MbcVariableType.Independent:
                    // Zero-based categories are matched against one-based menu codes, so required
                    // category 1 matches a menu code of 2.0. The comparison is exact on doubles,
                    // so a non-integer code matches nothing.
                    if (aiConditionalCategories.Where(c => c + 1.0 == adMenu[iConditionalVariable]).Count() > 0)
                    {
                        // An independent condition either holds fully or not at all.
                        return 1.0;
                    }
                    string strCategories = string.Join(",", aiConditionalCategories.Select(c => VariableInfo.GetVariableCategoryLabel(iConditionalVariable, c)));
                    _failureReason[dv] = string.Format("Dependency on '{0}' [categories {1}]", VariableInfo.GetVariableLabel(iConditionalVariable), strCategories);
                    break;
                
                case  MbcVariableType.IndependentContinuous:
                    // Propagates to SimulateAsync, which rethrows it with the scenario label.
                    throw new Exception("Cannot be conditional on a continuous variable.");
                
                default:
                    // Any other variable type returns NaN with no reason, which the report shows
                    // as an unknown reason.
                    break;
            }

            return double.NaN;
        }

        /// <summary>
        /// Create the dataset from the simulation results and deliver a written
        /// report on the results.
        /// </summary>
        /// <param name="adMenu"></param>
        /// <param name="colDVs"></param>
        /// <param name="colWarnings"></param>
        /// <param name="bHBRuns"></param>
        private void ReportResults(double[] adMenu, IEnumerable<int> colDVs, IEnumerable<string> colWarnings, 
            IDemographicData demoinfo, BRASATEC.Shared.ReportGrid.Abstractions.IReportGrid reportgrid, int precision, 
            IProgressMeter progress, bool bHBRuns)
        {
            reportgrid.AddTab(Scenario.Label);

            reportgrid.Write("Simulation Settings:", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
            reportgrid.LineFeed();
            
            bool bFirst = true;
            // One row per utility set; the label is written only on the first row, and later rows
            // skip its column so the names line up.
            foreach (int dv in colDVs)
            {
                if (bFirst)
                {
                    reportgrid.Write("Utility Runs:", ReportGridContentType.Text, null, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                    bFirst = false;
                }
                else
                {
                    reportgrid.NextColumn();
                }
                reportgrid.Write(Scenario.Settings.GetUtilitySet(dv), ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold);
                reportgrid.LineFeed();
            }
            
            reportgrid.Write("HB Runs Use:", ReportGridContentType.Text, null, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
            // HB settings are shown only when some draw or point-estimate model ran; otherwise
            // N/A.
            if (bHBRuns)
            {
                if (Scenario.Settings.UsePointEstimates)
                {
                    reportgrid.Write("Point Estimates");
                }
                else
                {
                    reportgrid.Write("Draws");
                }
            }
            else
            {
                reportgrid.Write("N/A");
            }
            reportgrid.LineFeed();
            
            reportgrid.Write("Respondent Filters:", ReportGridContentType.Text, null, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
            if (bHBRuns)
            {
                // The filter summary and included-respondent count appear only for HB runs with an
                // enabled filter and demographic data; otherwise the row reads None.
                if (Scenario.Settings.RespondentFilterInfo != null && Scenario.Settings.RespondentFilterInfo.Enabled && demoinfo.IsDemographicDataAvailable)
                {
                    reportgrid.Write(Scenario.Settings.RespondentFilterInfo.GetFilterSummary(false,
                        new DemographicVariableInfoAdapter(demoinfo)));
                    reportgrid.LineFeed();
                    reportgrid.Write("Number of included respondents:", ReportGridContentType.Text, null,
                        ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                    reportgrid.Write(IDs.Count);
                }
                else
                {
                    reportgrid.Write("None");
                }
            }
            else
            {
                reportgrid.Write("N/A");
            }
            reportgrid.LineFeed();
            
            reportgrid.Write("Respondent Weighted by:", ReportGridContentType.Text, null, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
            // The weighting variable is one-based with 0 meaning no weighting, so its demographic
            // label is read at weightVbl − 1.
            int weightVbl = Scenario.Settings.RespondentWeightInfo.WeightingVariable;
            if (bHBRuns)
            {
                if (weightVbl != 0 && demoinfo.IsDemographicDataAvailable)
                {
                    reportgrid.Write(demoinfo.GetDemographicLabel(weightVbl - 1));
                }
                else
                {
                    reportgrid.Write("None");
                }
            }
            else
            {
                reportgrid.Write("N/A");
            }
            reportgrid.LineFeed();

            //Single out the number of weighted respondents as a check on the filters, for HB runs.
            if (weightVbl != 0 && demoinfo.IsDemographicDataAvailable) //Only available for weighted runs and
            {
                // Distinct and Contains treat NaN entries as equal, because double.Equals counts
                // NaN equal to NaN. An all-aggregate run therefore counts as one distinct value
                // and leads to the logit warning.
                if (_sumRespWeights.Values.Distinct().Count() == 1) //All the runs have the same number of weighted respondents
                {
                    if (bHBRuns)
                    {
                        reportgrid.Write("Weighted Respondents:", ReportGridContentType.Text, null, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                        reportgrid.Write(_sumRespWeights.Values.First(), ReportGridContentType.Text, precision);
                        reportgrid.LineFeed();
                    }
                    else //Warning about lack of weighting for Logit
                    {
                        reportgrid.Write(
                            "Warning: Respondent weights not applied within logit simulations.  Weights can be applied during Logit estimation.",
                            ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold);
                        reportgrid.LineFeed();
                    }
                }
                else //There is at least one run with a different value
                {
                    // Reached when totals differ. If dropping the NaN entries leaves one HB total,
                    // the mix of run types is the only difference; otherwise the HB totals
                    // themselves disagree.
                    if (_sumRespWeights.Values.Contains(double.NaN) &&
                        _sumRespWeights.Values.Where(v => !double.IsNaN(v)).Distinct().Count() == 1)
                    {
                        //Logit and HB runs with same universe count 
                        reportgrid.Write(
                            "Warning: Mixture of HB runs and Logit runs included.  Weighting only applied to HB runs.",
                            ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold);
                        reportgrid.LineFeed();
                    }
                    else
                    {
                        reportgrid.Write(
                            "Warning: There are HB runs where the weighted number of respondents differ.  Please check the filters used in the models.",
                            ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold);
                        reportgrid.LineFeed();
                    }
                }
            }
            
            reportgrid.Write("Exponent:", ReportGridContentType.Text, null, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
            // Written with the report's precision.
            reportgrid.Write(Scenario.Settings.Exponent, ReportGridContentType.Text, precision);

            reportgrid.LineFeed(2);

            // Write the menu:
            SimulationReportGenerator.FormatMenu(Scenario.Option, reportgrid, precision, VariableInfo, Locale);

            reportgrid.LineFeed();

            /***********************************
            * Write the simulation report body *
            ***********************************/

            // Append the results:
            reportgrid.Write("Simulation Results:", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
            reportgrid.LineFeed(2);

            // Append any warnings:
            foreach (string strWarning in colWarnings)
            {
                reportgrid.Write(strWarning, ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold);
                reportgrid.LineFeed();
            }

            // Dependent tables are skipped only when the setting is NetsOnly and at least one net
            // was computed, so a NetsOnly report with no computable nets still shows the dependent
            // variables.
            if (Scenario.Settings.NettedVariableReport != NettedVariableReporting.NetsOnly ||
                _nettedVarShares.Count == 0)
            {
                foreach (int dv in colDVs)
                {
                    // Covers an absent key, where no model was made and usually no reason exists,
                    // and a null model, whose reason was recorded when one was set.
                    if (!_simModels.ContainsKey(dv) || (_simModels[dv] == null))
                    {
                        reportgrid.Write(VariableInfo.GetVariableLabel(dv), ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
                        reportgrid.LineFeed();
                        if (_failureReason.ContainsKey(dv))
                        {
                            reportgrid.Write("The report is not available because: " + _failureReason[dv], ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold);
                            reportgrid.LineFeed(2);
                        }
                        else
                        {
                            reportgrid.Write("The report is not available for an unknown reason.", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold);
                            reportgrid.LineFeed(2);
                        }
                    }
                    else
                    {
                        SimulationModel model = _simModels[dv];
                        reportgrid.Write(VariableInfo.GetVariableLabel(dv), ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
                        reportgrid.Write("Share", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
                        // Aggregate models have no standard errors, so their tables have no Std
                        // Err column.
                        if (model.UtilityType != UtilityType.Aggregate)
                        {
                            reportgrid.Write("Std Err", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
                        }
                        reportgrid.LineFeed(2);

                        // Rows follow the variable's category count; Shares and StandardErrors are
                        // read at the same indices.
                        int choices = VariableInfo.GetVariableCategoryCount(dv);
                        for (int iChoice = 0; iChoice < choices; iChoice++)
                        {
                            reportgrid.Write(VariableInfo.GetVariableCategoryLabel(dv, iChoice), ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.IndentedBorder);
                            reportgrid.Write(model.Shares[iChoice], ReportGridContentType.Text, precision, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                            if (model.UtilityType != UtilityType.Aggregate)
                            {
                                reportgrid.Write(model.StandardErrors[iChoice], ReportGridContentType.Text, precision, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                            }
                            reportgrid.LineFeed();
                        }

                        reportgrid.LineFeed();
                    }
                }
            }
            // Lists every computed net in dictionary order. The IsValid check decides between a
            // standard error and N/A, and nets fed by aggregate models hold NaN here.
            if (_nettedVarShares.Count > 0)
            {
                reportgrid.Write("Netted Variables:", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
                reportgrid.LineFeed();
                reportgrid.NextColumn();
                reportgrid.Write("Share", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
                reportgrid.Write("Std Err", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
                reportgrid.LineFeed();
                foreach (string strVblName in _nettedVarShares.Keys)
                {
                    reportgrid.Write(strVblName, ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.IndentedBorder);
                    reportgrid.Write(_nettedVarShares[strVblName], ReportGridContentType.Text, precision, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                    if (_nettedVarStdErrs[strVblName].IsValid())
                    {
                        reportgrid.Write(_nettedVarStdErrs[strVblName], ReportGridContentType.Text, precision, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                    }
                    else
                    {
                        reportgrid.Write("N/A", ReportGridContentType.Text, null, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                    }
                    reportgrid.LineFeed();
                }
                reportgrid.LineFeed();
            }

            /*********************************************
             * Write the individual (zutilities) results *
            ********************************************/
            if (Scenario.Settings.SaveIndividualResults && _individualResults.Count > 0)
            {
                reportgrid.AddTab(string.Format("{0} Individual Results", Scenario.Label));
                reportgrid.Write("Respondent", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.BottomBorder, null, ReportGridFontStyles.Bold);

                // Append the individual variable labels:
                foreach (int dv in colDVs)
                {
                    int choices = VariableInfo.GetVariableCategoryCount(dv);
                    for (int iChoice = 0; iChoice < choices; iChoice++)
                    {
                        reportgrid.Write(VariableInfo.GetVariableCategoryLabel(dv, iChoice), ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.BottomBorder, null, ReportGridFontStyles.Bold);
                    }
                }

                reportgrid.LineFeed();

                // Append the results:
                progress.EnableVisualProgress(true);
                // Progress restarts here, counting one step per respondent row.
                progress.SetParameters(0, _individualResults.Count, 1);
                progress.SetPosition(0, "");
                foreach (string strResp in _individualResults.Keys)
                {
                    progress.IncrementPosition(string.Format("Scenario {0}: Generating individual results for respondent {1}...", Scenario.Label, strResp));
                    reportgrid.Write(strResp, ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold);

                    foreach (int dv in colDVs)
                    {
                        // A respondent missing a dependent model's results gets empty cells for it,
                        // so later columns stay aligned in that row.
                        int choices = VariableInfo.GetVariableCategoryCount(dv);
                        if (_individualResults[strResp].ContainsKey(dv))
                        {
                            for (int iChoice = 0; iChoice < choices; iChoice++)
                            {
                                reportgrid.Write(_individualResults[strResp][dv][iChoice], ReportGridContentType.Text, precision, ReportGridAlignment.Right);
                            }
                        }
                        else
                        {
                            reportgrid.NextColumn(choices);
                        }
                    }

                    reportgrid.LineFeed();

                    // Checked after each row; the exception reaches SimulateAsync's handler,
                    // leaving the individual tab partly written.
                    if (progress.CheckForCancel())
                    {
                        throw new OperationCanceledException();
                    }
                }
            }
        }
    }
}
