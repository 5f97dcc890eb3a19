/*
 * Runs a Hierarchical Bayes estimation for one model and packages the results into a utility
 * archive. Estimate creates an instance that MbcHb uses as both its data provider and its
 * settings. That instance captures variable labels, groups, constraints, graph data and
 * output-file flags, then streams respondents from an opened Build into a memory-mapped list,
 * stopping at the licensed respondent limit. After a successful estimate, per-draw and
 * per-respondent CSVs are written to temp files. Those files go into the archive together with
 * mean betas, the report, filter summaries and any optional alpha, covariance or log files. The
 * interface members read _model or the captured values, so they are only meaningful once Estimate
 * has set them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Analysis.LegacyHb;
using BRASATEC.Analysis.Mbc.Hb;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Data.AlphaMatrixInfo;
using BRASATEC.Desktop.Data.Mbc.Models;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Licensing.LicenseManager;
using BRASATEC.Extensions.Core;
using BRASATEC.Files.Archive;
using BRASATEC.Files.Writers.Csv;
using BRASATEC.Shared.OperationResult;
using BRASATEC.Shared.SpecializedCollections;

namespace BRASATEC.Desktop.Data.Mbc.Project
{
    /// <summary>
    /// Contains logic for handling Hierarchical Bayes estimation processes
    /// </summary>
    public class HBModelEstimation : IDisposable, IHBDataProvider, IHBSettings
    {
        #region Private Fields

        /// <summary>
        /// These fields are set only inside Estimate; the properties that read them assume they are
        /// non-null.
        /// </summary>
        private IMBCProject _project;
        private IModel _model;
        private Build _build;
        /// <summary>
        /// Holds the respondents kept in step 1. The utility rows saved later look up respondent
        /// IDs here by the same index i used with the HB results.
        /// </summary>
        private MemoryMappedList<BuildRespondent> _respondents;
        #endregion
        #region Public Static Methods
        /// <summary>
        /// Performs an HB estimation procedure
        /// </summary>
        /// <param name="licenseManager">The license manager</param>
        public static void Estimate
        (
            ILicenseManager licenseManager,
            IModel model,
            IMBCProject project,
            IUtilityManager utilities,
            IApplicationSettings appsettings,
            IHBProgress progress
        )
        {
            // This is the maximum number of respondents with tasks that will be collected. For
            // example, with a limit of 500, reading stops right after the 500th kept respondent.
            int limit = licenseManager.GetLicenseLimit(ProductCode.MBC, LicenseComponent.Respondents);

            #region Initialize
            // Disposing the instance disposes the respondent list, so the list lives for the whole
            // estimation and archive step.
            using (var data = new HBModelEstimation())
            {
                data._project = project;
                data._model = model;
                data._respondents = new MemoryMappedList<BuildRespondent>();

                // Dependent variable labels
                data.VariableLabels = Build.CreateVariableLabelList(data._project.VariableInfo, data._model)
                    .Select(s => s.StripReturns());
                // NumVariables sizes the mean arrays used when saving draws, so it must match the
                // number of values returned per draw.
                data.NumVariables = data.VariableLabels.Count();

                // Variable grouping
                data.VariableGroups = Build.CreateVariableGroupList(data._project.VariableInfo, data._model);

                // Constraints
                data.Constraints = Build.CreateConstraintList
                    (data._project.VariableInfo, data._model, data._model.ConstraintInfo);

                // Graph data
                data.GraphData = ((IGraphData)appsettings).GraphData;
                var fileOption = appsettings as IOptionalOutputFiles;

                // These flags are looked up by name and exposed through IHBSettings as ALP, PRC
                // and LOG.
                data.ALP = fileOption.GetFileOption("ALP");
                data.PRC = fileOption.GetFileOption("PRC");
                data.LOG = fileOption.GetFileOption("LOG");

                // Open build
                var build = data._build = Build.Open
                    (
                        data._project.DataInfo,
                        data._project.DemographicData,
                        data._project.TaskListInfo,
                        data._project.RespondentFilterInfo,
                        data._project.RespondentWeightInfo,
                        data._model.HBSettings.AlphaMatrixInfo,
                        data._project.VariableInfo,
                        data._model
                    );

                #endregion

                // The build stays open while respondents are read and until the archive is
                // written, and it is disposed afterwards.
                using (build)
                {
                    #region Step 1 - Build data set

                    // Enumerate respondents
                    {
                        // n counts only respondents that were kept, not every result returned by
                        // the build.
                        int n = 0;
                        using (var list = data._respondents.GetWriter())
                        {
                            var result = data._build.GetNextRespondent();
                            // Statuses other than OK and NoneLeft are skipped, and reading
                            // continues with the next respondent.
                            while (result.Status != BuildRespondentResultStatus.NoneLeft)
                            {
                                if (result.Status == BuildRespondentResultStatus.OK)
                                {
                                    var r = result.Respondent;

                                    // ignore respondent if there are no tasks
                                    if (r.Tasks != null && r.Tasks.Length > 0)
                                    {
                                        list.Add(r);
                                        n++;

                                        // The break exits before the next GetNextRespondent call,
                                        // so any remaining respondents are never read.
                                        if (n >= limit)
                                        {
                                            break;
                                        }
                                    }
                                }

                                result = data._build.GetNextRespondent();
                            }
                        }

                        // An empty build aborts here, before MbcHb is created.
                        if (n == 0)
                        {
                            throw new Exception
                                (
                                    "There were no respondents included in the build.  Please check task filters, " +
                                    "respondent filters, and conditional dependent variables."
                                );
                        }
                    }
                    #endregion
                    #region Step 2 - Estimate

                    // MbcHb pulls respondents, labels and settings from this instance through its
                    // interfaces. If the status is not Success, nothing is archived and this
                    // method does not call progress.Finished.
                    OperationResult<MbcHbResult> hbResult = new MbcHb(data).Estimate(progress);

                    if (hbResult.Status == OperationResultStatus.Success)
                    {
                        MbcHbResult ret = hbResult.Model;

                        // Save files
                        IHBUtilities settings = ret.Utilities;

                        UtilityArchiveInfo projectID = new UtilityArchiveInfo()
                        {
                            Generator = "HB",
                            Project = Path.GetFileNameWithoutExtension(project.GetProjectFileName()),
                            DependentVariable = model.DependentVariable,
                            Created = DateTime.Now
                        };

                        // The timestamp uses day, abbreviated month name and four-digit year,
                        // followed by 24-hour hours and minutes.
                        string label = string.Format
                            (
                                "{0} (HB) {1}",
                                project.VariableInfo.GetVariableLabel(model.DependentVariable),
                                projectID.Created.ToString("dMMMyyyy HHmm")
                            );

                        // Characters that are invalid in file names or paths are removed rather
                        // than replaced. For example, a dependent-variable label containing a
                        // slash loses the slash.
                        label = new string
                            (
                                label.Where(c => !Path.GetInvalidFileNameChars().Contains(c) && !Path.GetInvalidPathChars().Contains(c)).ToArray()
                            );

                        label = utilities.RequestUniqueArchiveLabel(label);

                        using (var zip = utilities.CreateArchive(label))
                        {
                            // Add the projectID and commands files
                            zip.AddFile(utilities.DefaultProjectIDFile, projectID.ToString(), Encoding.UTF8);
                            zip.AddFile(utilities.DefaultSettingsFile, model.SerializeModel(), Encoding.UTF8);

                            // Add the csv files
                            settings.Reset();

                            int iNumRespondents = settings.GetNumRespondents();
                            int iNumDraws = settings.GetNumDraws();

                            // The first temp file receives one row per respondent per draw; the
                            // second receives one averaged row per respondent.
                            var iFileWUP = System.IO.Path.GetTempFileName();
                            var iFileWOUP = System.IO.Path.GetTempFileName();

                            // This accumulates over every respondent and draw; it is averaged for
                            // meanbeta.csv.
                            double[] iMeanBetaData = new double[data.NumVariables];

                            using (CsvFileWriter w1 = new CsvFileWriter(iFileWUP))
                            using (CsvFileWriter w2 = new CsvFileWriter(iFileWOUP))
                            {
                                List<string> header = new List<string>();
                                header.AddRange(new string[] { "Respondent", "Draw", "RLH" });
                                header.AddRange(data.VariableLabels);

                                w1.WriteRecord(header);
                                // The points file drops the Draw column, so its header lines up
                                // with the two-prefix rows built in data2.
                                w2.WriteRecord(header.Where(s => s != "Draw"));

                                double[] means = new double[data.NumVariables];

                                for (int i = 0; i < iNumRespondents; i++)
                                {
                                    progress.SetStatusMessage(String.Format("Saving draws ({0}/{1})...", i + 1, iNumRespondents), (double)i / (double)iNumRespondents);
                                    double iRLH = 0.0;

                                    // means restarts at zero for each respondent, while
                                    // iMeanBetaData keeps accumulating across respondents.
                                    means.InitializeZero();

                                    for (int j = 0; j < iNumDraws; j++)
                                    {
                                        double iMergULHChoice = 0.0;
                                        double[] iDataArray = new double[data.VariableLabels.Count()];

                                        // The array is passed by ref and read only after the call,
                                        // so GetDraw may fill it or supply a new one.
                                        settings.GetDraw(i, j, ref iMergULHChoice, ref iDataArray);

                                        // RLH is summed over draws and divided by iNumDraws later.
                                        // For example, draws of 0.5, 0.6 and 0.7 give 1.8 here and
                                        // 0.6 in points.csv.
                                        iRLH += iMergULHChoice;

                                        for (int k = 0; k < means.Length; k++)
                                        {
                                            means[k] += iDataArray[k];

                                            iMeanBetaData[k] += iDataArray[k];
                                        }

                                        List<string> data1 = new List<string>
                                        {
                                            data._respondents[i].ID,
                                            (j + 1).ToString(),
                                            iMergULHChoice.ToString(CultureInfo.InvariantCulture)
                                        };
                                        // Invariant culture keeps a dot as the decimal separator
                                        // whatever the user's culture is.
                                        data1.AddRange(iDataArray.Select(d => d.ToString(CultureInfo.InvariantCulture)));

                                        w1.WriteRecord(data1);
                                    }

                                    List<string> data2 = new List<string>
                                    {
                                        data._respondents[i].ID,
                                        (iRLH / iNumDraws).ToString(CultureInfo.InvariantCulture)
                                    };
                                    // Each column is the respondent's average over draws. For
                                    // example, a sum of 3.0 over 1000 draws gives 0.003.
                                    data2.AddRange(means.Select(d => (d / iNumDraws).ToString(CultureInfo.InvariantCulture)));

                                    w2.WriteRecord(data2);
                                }
                            }

                            zip.AddFile(iFileWUP, utilities.DefaultUtilitiesFile);
                            zip.AddFile(iFileWOUP, "points.csv");

                            // Mean beta
                            using (TextWriter writer = new StringWriter())
                            using (var w = new CsvStreamWriter(writer, CultureInfo.InvariantCulture))
                            {
                                w.WriteRecord(data.VariableLabels);
                                // The divisor is the total number of draws across all respondents.
                                // For example, 10 respondents with 1000 draws each gives 10000.
                                w.WriteRecord(iMeanBetaData.Select(d => (d / (iNumDraws * iNumRespondents)).ToString(CultureInfo.InvariantCulture)));
                                w.Close();

                                zip.AddFile("meanbeta.csv", writer.ToString(), Encoding.UTF8);
                            }

                            // txt files
                            zip.AddFile("report.txt", ret.Results, Encoding.UTF8);

                            // Filters
                            StringBuilder filters = new StringBuilder();
                            // The filter summary records the task filter and respondent filter in
                            // effect for this run.
                            filters.AppendLine(data._project.TaskListInfo.GetSummary(true));
                            filters.AppendLine(data._project.RespondentFilterInfo.GetFilterSummary(true, new DemographicVariableInfoAdapter(data._project.DemographicData)));

                            zip.AddFile("filters.txt", filters.ToString(), Encoding.UTF8);

                            // Optional output files
                            if (!string.IsNullOrEmpty(ret.AlphaFile) && File.Exists(ret.AlphaFile))
                            {
                                zip.AddFile(ret.AlphaFile, "alpha.csv");
                            }

                            if (!string.IsNullOrEmpty(ret.PriorCovarianceMatrixFile) && File.Exists(ret.PriorCovarianceMatrixFile))
                            {
                                zip.AddFile(ret.PriorCovarianceMatrixFile, "priorcovariances.csv");
                            }

                            if (!string.IsNullOrEmpty(ret.LogFile) && File.Exists(ret.LogFile))
                            {
                                zip.AddFile(ret.LogFile, "log.txt");
                            }

                            zip.Save();

                            // Temp-file deletion happens after Save, and failures are ignored so
                            // they cannot undo a saved archive.
                            try
                            {
                                File.Delete(iFileWUP);
                                File.Delete(iFileWOUP);
                            }
                            catch { }
                        }

                        #endregion
                        #region Cleanup

                        // Completion is reported only after the archive has been saved.
                        utilities.UpdateStatus();
                        progress.SetStatusMessage(String.Empty, 1.0);
                        progress.Finished(OperationResultStatus.Success);

                        // Cleanup temp files
                        try
                        {
                            // Optional output files are deleted after they have been copied into
                            // the archive; any error here is ignored.
                            File.Delete(ret.AlphaFile);
                            File.Delete(ret.PriorCovarianceMatrixFile);
                            File.Delete(ret.LogFile);
                        }
                        catch { }

                        #endregion
                    }
                }
            }
        }
        #endregion
        #region IHBDataProvider Implementation
        public int BurnInIterations => _model.HBSettings.BurnInIterations;
        public int NumDrawsToSave => _model.HBSettings.SavedDraws;
        public int SkipDraws => _model.HBSettings.SkipDraws;
        public int SkipGraph => _model.HBSettings.SkipGraph;
        /// <summary>
        /// SkipPrinting is taken from the model's SkipLog setting.
        /// </summary>
        public int SkipPrinting => _model.HBSettings.SkipLog;
        #endregion
        #region IHBSettings Implementation
        public int[][] Constraints { get; private set; }
        public int PriorDegreesOfFreedom => _model.HBSettings.PriorDegreesOfFreedom;
        public double PriorVariance => _model.HBSettings.PriorVariance;
        public double TargetAcceptance => _model.HBSettings.TargetAcceptance;
        public int RandomSeed => _model.HBSettings.RandomSeed;
        public GraphData GraphData { get; private set; }
        /// <summary>
        /// Covariates are used only when the alpha matrix type is Covariates.
        /// </summary>
        public bool UseCovariates => _model.HBSettings.AlphaMatrixInfo.Type == AlphaMatrixType.Covariates;

        /// <summary>
        /// The list of covariate column names starts with "Intercept" and then adds included
        /// covariates in order. A categorical covariate adds CategoryCount minus 1 numbered
        /// columns, so "Region" with 4 categories adds "Region (1)" to "Region (3)". Any other type
        /// adds a single column with its label.
        /// </summary>
        public string[] Covariates
        {
            get
            {
                List<string> lst = new List<string>();

                lst.Add("Intercept");

                foreach (CovariateVariableInfo info in _model.HBSettings.AlphaMatrixInfo.CovariateInfo)
                {
                    if (info.Include == true)
                    {
                        for (int i = 0; i < (info.Type == BRASATEC.Data.Abstractions.VariableType.Categorical ? info.CategoryCount - 1 : 1); ++i)
                        {
                            if (info.Type == BRASATEC.Data.Abstractions.VariableType.Categorical)
                            {
                                lst.Add(string.Format("{0} ({1})", info.Label, i + 1));
                            }
                            else
                            {
                                lst.Add(info.Label.ToString());
                            }
                        }
                    }
                }

                return lst.ToArray();
            }
        }

        public bool ALP { get; private set; }
        public bool PRC { get; private set; }
        public bool LOG { get; private set; }
        #endregion

        public IEnumerable<string> VariableLabels { get; private set; }
        public int NumVariables { get; private set; }
        public int[] VariableGroups { get; private set; }

        /// <summary>
        /// This counts the respondents kept in step 1, so it never exceeds the license limit.
        /// </summary>
        public int NumRespondents => _respondents.Count;

        public BuildRespondent GetRespondent(int idx)
        {
            return _respondents[idx];
        }

        /// <summary>
        /// Only the respondent list is released here; the build is disposed by its own using block
        /// in Estimate.
        /// </summary>
        public void Dispose()
        {
            if (_respondents != null) _respondents.Dispose();
        }
    }
}
