/*
 * Runs a sensitivity analysis of a scenario and writes one report tab with a block of rows for
 * each independent variable of each table item. For every step value of that variable,
 * SimulateAsync clones the scenario, sets the variable to the value and runs a
 * ChoiceProbabilitySimulator on the clone. It reads the item's share from that run, either a
 * netted share or the share of the chosen dependent categories. StepValues builds the step values
 * from the variable's level values or from the user's own list. RowLabel and ColumnLabel build the
 * text of the rows and the block headings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Legacy.Progress;
using BRASATEC.Desktop.Licensing.LicenseManager;
using BRASATEC.Shared.ReportGrid.Abstractions;

namespace BRASATEC.Analysis.Mbc.Simulation
{
    /// <summary>
    /// Sensitivity analysis of a scenario: for each item of each table, each chosen independent
    /// variable is stepped through a range of values while the others keep their scenario values,
    /// and the choice-probability share of the item (the chosen categories of a dependent
    /// variable, or a netted variable) is reported at every step.
    /// </summary>
    internal class SensitivitySimulator : ISimulator
    {
        /// <summary>
        /// Culture used to write step values into the cloned scenario and to format row labels that
        /// are shown as numbers.
        /// </summary>
        private readonly CultureInfo _locale;

        public SensitivitySimulator(CultureInfo locale)
        {
            _locale = locale;
        }

        public async Task SimulateAsync(ILicenseManager licenseManager, MBCScenario scenario, IVariableInfo varinfo, INettedVariableInfo netinfo,
            IData datainfo, IDemographicData demoinfo, ITaskListInfo tasklist, IUtilityManager utilinfo,
            IReportGrid reportgrid, int precision, IProgressMeter progress)
        {
            SensitivityTableSet tables = scenario.Settings.SensitivityTables;
            // Throws when there is no table set, or when no table has any items; an empty Tables
            // list also throws, because All is true on an empty sequence.
            if (tables == null || tables.Tables.All(t => t.ItemCount == 0))
            {
                throw new Exception(string.Format("Scenario {0}: No sensitivity tables have been specified.", scenario.Label));
            }

            // One simulation per variable and value; an item sharing a step with another reuses it.
            var simulations = new Dictionary<string, ChoiceProbabilitySimulator>();

            reportgrid.AddTab(string.Format("{0} Sensitivity", scenario.Label));
            reportgrid.Write("Sensitivity Analysis:", ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
            reportgrid.Write(scenario.Label);
            reportgrid.LineFeed();
            reportgrid.Write("Exponent:", ReportGridContentType.Text, null, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
            reportgrid.Write(scenario.Settings.Exponent, ReportGridContentType.Text, precision);
            reportgrid.LineFeed(2);

            // Empty tables are skipped but numbering follows t, so if only the second table has
            // items the report shows "Table 2".
            for (int t = 0; t < tables.TableCount; t++)
            {
                SensitivityTable table = tables[t];
                if (table.ItemCount == 0)
                {
                    continue;
                }

                reportgrid.Write(string.Format("Table {0}", t + 1), ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.Bold, null, ReportGridFontStyles.Bold);
                reportgrid.LineFeed();

                foreach (SensitivityTableItem item in table.Items)
                {
                    // An item with no independent variables writes nothing, not even its dependent
                    // variable.
                    foreach (SensitivityTableItem.IVInfo iv in item.IndependentVariables ?? new SensitivityTableItem.IVInfo[0])
                    {
                        reportgrid.Write(varinfo.GetVariableLabel(iv.Variable), ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.BottomBorder, null, ReportGridFontStyles.Bold);
                        reportgrid.Write(ColumnLabel(tables.ColumnLabel, item, iv, varinfo), ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.BottomBorder, null, ReportGridFontStyles.Bold);
                        reportgrid.LineFeed();

                        foreach (double value in StepValues(iv, varinfo))
                        {
                            // Keys use round-trip invariant formatting, so they do not depend on
                            // the culture and two distinct doubles never share a key; variable 3
                            // at 2.5 gives "3|2.5". The cache spans every table and item of the
                            // call.
                            string key = iv.Variable + "|" + value.ToString("R", CultureInfo.InvariantCulture);
                            ChoiceProbabilitySimulator simulation;
                            if (!simulations.TryGetValue(key, out simulation))
                            {
                                // The user's scenario is never changed: each step runs on a clone.
                                // The clone is forced to a choice-probability run with no
                                // individual results and with dependents as well as nets reported,
                                // since an item may read either kind of share.
                                MBCScenario step = scenario.Clone();
                                step.Settings.Type = SimulatorType.ChoiceProbability;
                                step.Settings.SaveIndividualResults = false;
                                step.Settings.NettedVariableReport = NettedVariableReporting.DependentsAndNets;
                                // The value is written in _locale and the clone is tagged with
                                // that culture, so ScenarioOptionValue.NumericValue parses it back
                                // to the same number.
                                step.Option.Variables[iv.Variable].Value = value.ToString(_locale);
                                step.Option.Variables[iv.Variable].Culture = _locale;

                                simulation = new ChoiceProbabilitySimulator(_locale);
                                // The full report of the step run goes to a grid that discards it;
                                // only the shares kept by the simulator are read afterwards.
                                await simulation.SimulateAsync(licenseManager, step, varinfo, netinfo, datainfo, demoinfo, tasklist, utilinfo,
                                    new NullReportGrid(), precision, progress).ConfigureAwait(false);
                                simulations[key] = simulation;
                            }

                            // Checked after every step, including steps served from the cache, so
                            // a cancel also stops a run that is only writing cached results.
                            if (progress.CheckForCancel())
                            {
                                throw new OperationCanceledException();
                            }

                            // Null dependent categories are passed as an empty list.
                            double share = item.IsNettedVariable
                                ? simulation.GetNettedShare(item.NettedVariableLabel)
                                : simulation.GetShare(item.DependentVariable, item.DependentCategories ?? new int[0]);

                            reportgrid.Write(RowLabel(tables.RowLabel, iv.Variable, value, varinfo), ReportGridContentType.Text, null, ReportGridAlignment.Left, ReportGridCellStyles.IndentedBorder);
                            // A NaN share is reported as "N/A" instead of a number.
                            if (double.IsNaN(share))
                            {
                                reportgrid.Write("N/A", ReportGridContentType.Text, null, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                            }
                            else
                            {
                                reportgrid.Write(share, ReportGridContentType.Text, precision, ReportGridAlignment.Right, ReportGridCellStyles.Bold);
                            }
                            reportgrid.LineFeed();
                        }

                        reportgrid.LineFeed();
                    }
                }
            }
        }

        /// <summary>
        /// The values a variable is stepped through: its level values, with each gap between
        /// neighbouring levels cut into the given number of equal steps, or the values the user
        /// gave.
        /// </summary>
        internal static IEnumerable<double> StepValues(SensitivityTableItem.IVInfo iv, IVariableInfo varinfo)
        {
            // Custom steps are returned as given, in the user's order and without reading the
            // levels; a null list gives no rows.
            if (iv.InterpolationStep == SensitivityTableItem.InterpolationSteps.Custom)
            {
                return iv.CustomSteps ?? new double[0];
            }

            int steps;
            switch (iv.InterpolationStep)
            {
                case SensitivityTableItem.InterpolationSteps.Two:
                    steps = 2;
                    break;
                case SensitivityTableItem.InterpolationSteps.Four:
                    steps = 4;
                    break;
                case SensitivityTableItem.InterpolationSteps.Five:
                    steps = 5;
                    break;
                case SensitivityTableItem.InterpolationSteps.Ten:
                    steps = 10;
                    break;
                // Unrecognised step settings use 1, which keeps only the level values, because the
                // inner loop does not run.
                default:
                    steps = 1;
                    break;
            }

            IList<double> levels = varinfo.GetVariableCategoryValues(iv.Variable);
            var values = new List<double>();
            // A variable with no level values yields no steps.
            for (int i = 0; i < levels.Count; i++)
            {
                if (i > 0)
                {
                    for (int s = 1; s < steps; s++)
                    {
                        // Adds steps-1 evenly spaced points between neighbouring levels. With
                        // levels 10, 20, 40 and Four the result is 10, 12.5, 15, 17.5, 20, 25, 30,
                        // 35, 40.
                        values.Add(levels[i - 1] + (levels[i] - levels[i - 1]) * s / steps);
                    }
                }
                values.Add(levels[i]);
            }
            return values;
        }

        private string RowLabel(SensitivityTableSet.RowLabels mode, int variable, double value, IVariableInfo varinfo)
        {
            if (mode == SensitivityTableSet.RowLabels.Labels)
            {
                IList<double> levels = varinfo.GetVariableCategoryValues(variable);
                // IndexOf uses exact double equality, so interpolated values and custom values
                // that are not exactly a level fall back to the number formatted in _locale.
                int level = levels.IndexOf(value);
                if (level >= 0)
                {
                    return varinfo.GetVariableCategoryLabel(variable, level);
                }
            }
            return value.ToString(_locale);
        }

        private static string ColumnLabel(SensitivityTableSet.ColumnLabels mode, SensitivityTableItem item, SensitivityTableItem.IVInfo iv, IVariableInfo varinfo)
        {
            // Describes the item either as the netted variable's label or as the dependent label
            // with its chosen category labels, for example "Plan [Basic, Premium]".
            string dependent = item.IsNettedVariable
                ? item.NettedVariableLabel
                : string.Format("{0} [{1}]", varinfo.GetVariableLabel(item.DependentVariable),
                    string.Join(", ", (item.DependentCategories ?? new int[0]).Select(c => varinfo.GetVariableCategoryLabel(item.DependentVariable, c))));
            switch (mode)
            {
                case SensitivityTableSet.ColumnLabels.DependentVariable:
                    return dependent;
                case SensitivityTableSet.ColumnLabels.IndependentVariable:
                    return varinfo.GetVariableLabel(iv.Variable);
                // Any other mode gives the combined form "dependent by independent".
                default:
                    return string.Format("{0} by {1}", dependent, varinfo.GetVariableLabel(iv.Variable));
            }
        }
    }
}
