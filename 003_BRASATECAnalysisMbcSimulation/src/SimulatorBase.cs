/*
 * Provides shared groundwork for concrete simulators: reading a scenario's respondents, loading
 * utility estimates and model settings from a stored utility run, and ordering variables so that
 * conditional ones are computed after what they depend on. Initialize must run first. It fills the
 * parallel IDs and Weights lists and hands each kept respondent to the subclass through
 * CacheRespondentData in the same order. ComputeModelCalculationOrder also needs the VariableInfo
 * set there, while the archive readers work only from their arguments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using BRASATEC.Analysis.Utilities.Abstractions;
using BRASATEC.Analysis.Utilities.Providers.Aggregate.Csv;
using BRASATEC.Analysis.Utilities.Providers.Draws.Csv;
using BRASATEC.Analysis.Utilities.Providers.Individual.Csv;
using BRASATEC.Data.XmlSerializers.Core;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Models;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Legacy.Progress;
using BRASATEC.Desktop.Licensing.LicenseManager;
using BRASATEC.Extensions.Core;
using BRASATEC.Files.Archive;

namespace BRASATEC.Analysis.Mbc.Simulation
{
    abstract class SimulatorBase
    {
        /// <summary>
        /// Respondent limit from the license, set by Initialize; reading stops once this many
        /// respondents are kept.
        /// </summary>
        protected int MaxRespondents { get; private set; }

        protected IVariableInfo VariableInfo;
        protected MBCScenario Scenario;

        protected IProgressMeter Progress;
        protected CultureInfo Locale = CultureInfo.CurrentCulture;

        /// <summary>
        /// IDs[i] and Weights[i] describe the same respondent, the i-th one passed to
        /// CacheRespondentData.
        /// </summary>
        protected List<string> IDs = new List<string>();
        protected List<double> Weights = new List<double>();

        /// <summary>
        /// Both lists are cleared before reading, so each call reloads the respondents from
        /// scratch.
        /// </summary>
        protected void Initialize(ILicenseManager licenseManager, MBCScenario scenario, IVariableInfo varinfo, IData datainfo, IDemographicData demoinfo, IProgressMeter progress)
        {
            MaxRespondents = licenseManager.GetLicenseLimit(ProductCode.MBC, LicenseComponent.Respondents);
            VariableInfo = varinfo;
            Scenario = scenario;
            Progress = progress;

            using (var datafile = datainfo.OpenDataFile())
            {
                progress.EnableCancel(true);
                progress.EnableVisualProgress(false);
                progress.Begin();

                progress.SetPosition(0, String.Format("Scenario {0}: Reading respondent data...", scenario.Label));

                IDs.Clear();
                Weights.Clear();
                int n = 0;

                if (demoinfo.IsDemographicDataAvailable)
                {
                    demoinfo.ReadDemographicFile(CancellationToken.None);

                    // A filter is rejected before any respondent is read when any of its filter
                    // variable numbers exceeds the count of demographic labels.
                    if (scenario.Settings.RespondentFilterInfo != null &&
                        scenario.Settings.RespondentFilterInfo.Enabled &&
                        scenario.Settings.RespondentFilterInfo.FilterVariables.Where(f => f > demoinfo.DemographicLabels.Count()).Count() > 0)
                        throw new Exception("A respondent filter is defined for a demographic variable that does not exist in the file.");

                    Respondent r = null;
                    while (datafile.ReadNextRespondent(out r))
                    {
                        double[] demoValues = null;
                        // Every respondent in the data file must appear in the demographics file,
                        // whether it passes the filter or not; one missing ID stops the whole
                        // read.
                        if (!demoinfo.GetRespondent(r.RespondentID, out demoValues))
                            throw new Exception(String.Format("A respondent ({0}) could not be located in the demographics file.", r.RespondentID));

                        // Without a filter every respondent qualifies; the weight comes from the
                        // scenario's weighting settings applied to the same demographic values.
                        if (scenario.Settings.RespondentFilterInfo == null || scenario.Settings.RespondentFilterInfo.IsQualified(demoValues))
                        {
                            IDs.Add(r.RespondentID);
                            Weights.Add(scenario.Settings.RespondentWeightInfo.GetRespondentWeight(demoValues));
                            CacheRespondentData(r);
                            ++n;
                            // The limit is tested after storing, so with a limit of 300 exactly
                            // 300 respondents are kept and the rest of the file is not read.
                            if (n >= MaxRespondents)
                                break;
                        }
                    }
                }
                else
                {
                    Respondent r = null;
                    while (datafile.ReadNextRespondent(out r))
                    {
                        // Without demographics there is nothing to filter or weight on, so every
                        // respondent is kept with weight 1.
                        IDs.Add(r.RespondentID);
                        Weights.Add(1);
                        CacheRespondentData(r);
                        ++n;
                        if (n >= MaxRespondents)
                            break;
                    }
                }
                // Cancellation is checked once, after all reading, so a cancel request made during
                // the read takes effect only when the read has finished.
                if (progress.CheckForCancel())
                    throw new OperationCanceledException();
            }
        }

        protected abstract void CacheRespondentData(Respondent resp);

        /// <summary>
        /// Returns the run's utility provider together with its average utilities. For a Logit run,
        /// both come from the default utilities file, and the aggregate reader itself is the
        /// provider. For other runs, the averages come from meanbeta.csv. The provider then reads
        /// points.csv for ConditionalOnHierarchical, or the default utilities file as draws for
        /// Hierarchical. Any other type returns a null provider.
        /// </summary>
        protected async Task<(IUtilityProviderInfo provider, double[] average)> ReadUtilitySetAsync(IUtilityManager utilinfo, string strArchive, UtilityType enumType)
        {
            if (!utilinfo.DoesArchiveExist(strArchive))
                throw new Exception(String.Format("The utility run {0} does not exist.", strArchive));

            UtilityArchiveInfo archiveInfo = utilinfo.GetArchiveInfo(strArchive);
            if (archiveInfo == null)
                throw new Exception("The utility run does not contain type information.");

            IUtilityProviderInfo provider = null;
            double[] average;

            // Always allows overwriting, which extraction needs because GetTempFileName has
            // already created the empty target file.
            BRASATECArchive.UserPrompt doPromptForOverwrite = delegate { return true; };

            using (BRASATECArchive archive = utilinfo.OpenArchive(strArchive))
            {
                var strUtilFile = System.IO.Path.GetTempFileName();
                if (archiveInfo.Generator == "Logit")
                {
                    archive.ExtractFile(utilinfo.DefaultUtilitiesFile, strUtilFile, doPromptForOverwrite);

                    using (var pointUtilities = new CsvFileAggregateUtilitiesProvider(strUtilFile, CultureInfo.InvariantCulture, CancellationToken.None))
                    {
                        average = (await pointUtilities.GetUtilitiesAsync().ConfigureAwait(false)).Utilities;
                        provider = pointUtilities;
                    }
                }
                else
                {
                    // Any failure extracting or reading meanbeta.csv is reported with one general
                    // message; deleting its temp file is best effort.
                    try
                    {
                        string strMeanUtilities = System.IO.Path.GetTempFileName();
                        archive.ExtractFile("meanbeta.csv", strMeanUtilities, doPromptForOverwrite);
                        using (var meanUtilities = new CsvFileAggregateUtilitiesProvider(strMeanUtilities, CultureInfo.InvariantCulture, CancellationToken.None))
                        {
                            average = (await meanUtilities.GetUtilitiesAsync().ConfigureAwait(false)).Utilities;
                            try
                            {
                                File.Delete(strMeanUtilities);
                            }
                            catch { }
                        }
                    }
                    catch { throw new Exception("Could not open the mean constrained betas file."); }

                    if (enumType == UtilityType.ConditionalOnHierarchical)
                    {
                        archive.ExtractFile("points.csv", strUtilFile, doPromptForOverwrite);
                        provider = new CsvFileIndividualUtilitiesProvider(strUtilFile, CultureInfo.InvariantCulture, CancellationToken.None);
                    }
                    else if (enumType == UtilityType.Hierarchical)
                    {
                        archive.ExtractFile(utilinfo.DefaultUtilitiesFile, strUtilFile, doPromptForOverwrite);
                        provider = new CsvFileDrawsUtilitiesProvider(strUtilFile, CultureInfo.InvariantCulture, CancellationToken.None);
                    }
                }

                // Best-effort cleanup of the extracted utilities file; a failed delete is ignored.
                try
                {
                    System.IO.File.Delete(strUtilFile);
                }
                catch { }
            }

            return (provider, average);
        }

        /// <summary>
        /// Deserializes the run's default settings file, extracted from the archive as a string,
        /// into a Model, after the same existence and type-information checks as
        /// ReadUtilitySetAsync.
        /// </summary>
        protected IModel ReadModel(IUtilityManager utilinfo, string strArchive)
        {
            if (!utilinfo.DoesArchiveExist(strArchive))
                throw new Exception(String.Format("The utility run {0} does not exist.", strArchive));

            UtilityArchiveInfo archiveInfo = utilinfo.GetArchiveInfo(strArchive);
            if (archiveInfo == null)
                throw new Exception("The utility run does not contain type information.");

            using (BRASATECArchive archive = utilinfo.OpenArchive(strArchive))
                return XmlSerializer<Model>.ReadFromString(archive.ExtractFile(utilinfo.DefaultSettingsFile), "");
        }

        /// <summary>
        /// Orders the given variables so that each conditional variable comes after the variable it
        /// depends on. Example: variables 1 and 2 have no dependency, 4 depends on 1 and 3 depends
        /// on 4, with 1 and 4 of dependent type. The start is [1, 2]. The first check adds nothing,
        /// the loop adds 4 in its first pass and 3 in its second, giving [1, 2, 4, 3].
        /// </summary>
        protected IEnumerable<int> ComputeModelCalculationOrder(IEnumerable<int> colAvailableVariables)
        {
            List<int> values = colAvailableVariables.ToList();
            List<int> lstVariablesWithDependencies = values.Where(v => VariableInfo.DoesDependencyExist(v)).ToList();

            List<int> lstSimCalcOrder = new List<int>();
            lstSimCalcOrder.AddRange(values.Where(v => !lstVariablesWithDependencies.Contains(v)));

            // This little bit of code attempts to resolve variables that have dependencies.
            // The resolutions are simulated against the available list of values; any
            // time a variable can be resolved, it's removed from the list of dependent
            // variables, and the upadted list is then checked again for any other variables
            // that can be simulated.  If at the end of the list we have iterated but been
            // unable to remove any variables from the dependent list we assume a problem
            // exists with the input.

            List<int> lstToAdd = new List<int>();

            // First, check dependent variables for simple dependencies conditional on dichotomous variables.
            foreach (int intVar in lstVariablesWithDependencies)
            {
                int intDepVar = 0;
                int[] colDepCat = null;

                VariableInfo.GetDependency(intVar, ref intDepVar, ref colDepCat);

                // A variable conditional on an independent-type variable is placed at once,
                // without requiring that variable to be among those simulated.
                if (VariableInfo.GetVariableType(intDepVar) == MbcVariableType.Independent)
                    lstToAdd.Add(intVar);
            }

            lstSimCalcOrder.AddRange(lstToAdd);
            lstVariablesWithDependencies.RemoveAll(v => lstToAdd.Contains(v));

            while (lstVariablesWithDependencies.Count > 0)
            {
                lstToAdd.Clear();

                // A variable joins the order only when its target was placed in an earlier pass; a
                // target added in the same pass counts from the next pass on.
                foreach (int intVar in lstVariablesWithDependencies)
                {
                    int intDepVar = 0;
                    int[] colDepCat = null;

                    VariableInfo.GetDependency(intVar, ref intDepVar, ref colDepCat);

                    // Verify that the dependent variable is being simulated as well.
                    if (!values.Contains(intDepVar))
                        throw new Exception($"A dependent variable included in the simulation is conditional on a dependent variable not included in the simulation.");

                    // Can we simulate things now?
                    if (lstSimCalcOrder.Contains(intDepVar))
                        lstToAdd.Add(intVar);
                }

                // A pass that places nothing means the remaining variables depend only on each
                // other, so without this throw the loop would never end.
                if (lstToAdd.Count == 0)
                    throw new Exception("There is a cycle in the conditional variables.");

                lstSimCalcOrder.AddRange(lstToAdd);
                lstVariablesWithDependencies.RemoveAll(v => lstToAdd.Contains(v));
            }

            return lstSimCalcOrder;
        }
    }
}
