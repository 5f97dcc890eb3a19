/*
 * Turns respondent choice tasks from a data file into estimation input for a model whose outcome
 * in each task is one category of a dependent variable. Open loads the data and demographics and
 * checks the model specs against the variable definitions. It returns a Build that callers drain
 * with GetNextRespondent until it reports NoneLeft, then dispose to close the data file. Each
 * returned respondent carries a weight, optional coded covariates and, for each kept task, a
 * matrix with one row per dependent category and one column block per model spec, plus a one-hot
 * outcome vector. The static helpers walk the same specs in the same order to produce matching
 * column labels, block widths, constraint index pairs and a coding of a single task vector, and
 * EstimateBuildSize runs a full pass to measure the output.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using BRASATEC.Shared.SpecializedCollections;
using BRASATEC.Extensions.Core;
using BRASATEC.Data.VariableCoding.Core;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.RespondentFilterInfo;
using BRASATEC.Desktop.Data.AlphaMatrixInfo;
using BRASATEC.Desktop.Data.RespondentWeightInfo;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Data.VariableCoding.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Shared.UniqueLabelManager;
using BRASATEC.Desktop.Licensing.LicenseManager;

namespace BRASATEC.Analysis.Build.Mbc
{
    /// <summary>
    /// Holds one open data file plus the model, filter, weight and covariate settings needed to
    /// code respondents. Open builds instances, and each GetNextRespondent call advances the shared
    /// file reader, so respondents are consumed strictly in file order.
    /// </summary>
    public class Build : IDisposable
    {
        #region Private Members

        /// <summary>
        /// Index of the dependent variable, copied from the model in Open and -1 until then. Each
        /// task's outcome is read from this position in the task's variable array.
        /// </summary>
        private int _dependentVariable = -1;
        /// <summary>
        /// Number of categories of the dependent variable. It fixes the row count of every task
        /// matrix and the length of every outcome vector.
        /// </summary>
        private int _dependentCategoryCount = -1;
        /// <summary>
        /// Index of the dependent category flagged as offstate, or -1 when none is flagged. It is
        /// passed to the alternative-specific constant coder.
        /// </summary>
        private int _offstate = -1;

        /// <summary>
        /// Opened by Open and closed by Dispose; GetNextRespondent reads respondents from it one at
        /// a time.
        /// </summary>
        private IDataFile _dataFile;
        private IDemographicData _demographicData;
        private ITaskListInfo _taskListInfo;
        private IRespondentFilterInfo _respondentFilterInfo;
        private IRespondentWeightInfo _respondentWeightInfo;
        private IAlphaMatrixInfo _alphaMatrixInfo;
        private IVariableInfo _variableInfo;
        private IBuildModelInfoProvider _buildModelInfoProvider;

        #endregion

        #region Constructors

        /// <summary>
        /// Wires the inputs into a new Build and validates the model before any respondent is read.
        /// Problems surface as exceptions with user-facing messages. On every failure path the
        /// partly built object is disposed and the exception is rethrown, so the caller never
        /// receives a half-initialised Build.
        /// </summary>
        public static Build Open(IData data, IDemographicData demographics, ITaskListInfo tasklist, IRespondentFilterInfo respfilters, IRespondentWeightInfo respweights, IAlphaMatrixInfo alphamatrix, IVariableInfo varinfo, IBuildModelInfoProvider model)
        {
            Build build = new Build();
            try
            {

                // The data file is opened before validation runs. If a check below throws, the
                // Build is disposed before the exception is passed on, so the file is closed.
                build._dataFile = data.OpenDataFile();

                build._demographicData = demographics;
                // Demographics are read once here so GetNextRespondent can look respondents up by
                // ID without rereading the file; this read cannot be cancelled.
                if (demographics.IsDemographicDataAvailable)
                    demographics.ReadDemographicFile(CancellationToken.None);

                build._taskListInfo = tasklist;

                build._respondentFilterInfo = respfilters;
                // This check runs only when demographics exist and the filter is enabled. It
                // rejects any filter variable index greater than the number of demographic labels.
                if (demographics.IsDemographicDataAvailable && build._respondentFilterInfo != null && build._respondentFilterInfo.Enabled)
                    if (build._respondentFilterInfo.FilterVariables.Where(f => f > demographics.DemographicLabels.Count()).Count() > 0)
                        throw new Exception("A respondent filter is defined for a demographic variable that does not exist in the file.");
                build._respondentWeightInfo = respweights;
                build._alphaMatrixInfo = alphamatrix;

                build._variableInfo = varinfo;
                build._buildModelInfoProvider = model;

                build._dependentVariable = model.DependentVariable;
                build._dependentCategoryCount = varinfo.GetVariableCategoryCount(build._dependentVariable);
                // Every category is scanned without stopping, so if more than one is flagged
                // offstate the highest index wins. Example: flags on categories 1 and 3 leave
                // _offstate at 3.
                for (int i = 0; i < build._dependentCategoryCount; i++)
                {
                    if (varinfo.GetVariableCategoryOffstate(build._dependentVariable, i))
                        build._offstate = i;
                }

                // Each spec is either a single variable or a group of variables, read through
                // different GetVariableSpec overloads; this split recurs in every loop over specs
                // below.
                for (int i = 0; i < model.NumVariableSpecs; i++)
                {
                    if (!model.IsGroup(i))
                    {
                        int var = -1;
                        AttributeCodingMethod coding = AttributeCodingMethod.Linear;
                        int[] cats = null;
                        // GetVariableSpec fills var, coding and cats through ref parameters; the
                        // initial values above only satisfy definite assignment.
                        model.GetVariableSpec(i, ref var, ref coding, ref cats);
                        // A single spec whose variable is -1 is not validated, and the coding
                        // loops skip such specs as well.
                        if (var != -1)
                        {
                            // Linear and log-linear coding need numeric category values, and a
                            // variable whose values are all zero counts as unset. Example: values
                            // {0, 0, 0} fail, while {0, 5, 10} pass.
                            if (coding == AttributeCodingMethod.Linear || coding == AttributeCodingMethod.LogLinear)
                            {
                                if (varinfo.GetVariableCategoryValues(var).Where(d => d != 0).Count() == 0)
                                    throw new Exception(String.Format("The category values for {0} are uninitialized.  Values can be set on the Variables tab.", varinfo.GetVariableLabel(var)));
                            }

                            // When the dependent variable is conditional on another variable, that
                            // variable may not also appear as a predictor, whether alone or inside
                            // a group.
                            if (varinfo.DoesDependencyExist(build._dependentVariable))
                            {
                                if (varinfo.GetDependencyVariable(build._dependentVariable) == var)
                                    throw new Exception("The model specifies an independent variable upon which the dependent variable is conditional.");
                            }
                        }
                    }
                    else
                    {
                        string groupID = String.Empty;
                        int[] vars = null;
                        AttributeCodingMethod coding = AttributeCodingMethod.Linear;
                        int[] cats = null;
                        model.GetVariableSpec(i, ref groupID, ref vars, ref coding, ref cats);

                        // The group check applies the same category-value rule to every member
                        // variable.
                        if (coding == AttributeCodingMethod.Linear || coding == AttributeCodingMethod.LogLinear)
                        {
                            foreach (int v in vars)
                            {
                                if (varinfo.GetVariableCategoryValues(v).Where(d => d != 0).Count() == 0)
                                    throw new Exception(String.Format("The category values for {0} are uninitialized.  Values can be set on the Variables tab.", varinfo.GetVariableLabel(v)));
                            }
                        }

                        if (varinfo.DoesDependencyExist(build._dependentVariable))
                        {
                            if (vars.Contains(varinfo.GetDependencyVariable(build._dependentVariable)))
                                throw new Exception("The model specifies an independent variable upon which the dependent variable is conditional.");
                        }
                    }
                }

                return build;
            }
            catch (Exception)
            {
                // Dispose tolerates a null data file, so this is valid even if OpenDataFile itself
                // threw.
                build.Dispose();
                throw;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the next respondent from the data file and codes it. The result is NoneLeft at end
        /// of file, RejectedByRespFilter when the demographic filter disqualifies the respondent,
        /// and OK otherwise; inconsistent data throws. Each call advances the file, so a rejected
        /// respondent is consumed and not revisited.
        /// </summary>
        public BuildRespondentResult GetNextRespondent()
        {
            Respondent respondent = new Respondent();

            // ReadNextRespondent returns false at end of file; the Respondent allocated above is
            // replaced by the out value.
            if (!_dataFile.ReadNextRespondent(out respondent))
                return new BuildRespondentResult
                {
                    Status = BuildRespondentResultStatus.NoneLeft
                };

            try
            {
                BuildRespondent buildRespondent = new BuildRespondent();
                buildRespondent.ID = respondent.RespondentID;
                // The weight stays 1.0 unless weighting is active and demographics for this
                // respondent are found.
                buildRespondent.Weight = 1.0;

                // Demographic lookup and filtering happen before any task coding, so a filtered
                // respondent costs no matrix work.
                if (_demographicData.IsDemographicDataAvailable)
                {
                    double[] demographics = null;
                    if (_demographicData.GetRespondent(buildRespondent.ID, out demographics))
                    {
                        if (_respondentFilterInfo != null && _respondentFilterInfo.Enabled && !_respondentFilterInfo.IsQualified(demographics))
                            return new BuildRespondentResult
                            {
                                Status = BuildRespondentResultStatus.RejectedByRespFilter,
                            };

                        // A WeightingVariable of 0 means weighting is off.
                        if (_respondentWeightInfo != null && _respondentWeightInfo.WeightingVariable != 0)
                        {
                            buildRespondent.Weight = _respondentWeightInfo.GetRespondentWeight(demographics);
                        }

                        // Covariates are attached only for the covariate alpha matrix type;
                        // otherwise Demographics is left unassigned.
                        if (_alphaMatrixInfo != null && _alphaMatrixInfo.Type == AlphaMatrixType.Covariates)
                        {
                            buildRespondent.Demographics = _alphaMatrixInfo.CodeCovariates(demographics);
                        }
                    }
                    else
                    {
                        // A respondent missing from the demographics file is accepted only when no
                        // filter, weight or covariate setting needs that row. Otherwise the build
                        // stops with an error naming the respondent.
                        bool exceptionflag = false;
                        if (_respondentFilterInfo != null && _respondentFilterInfo.Enabled)
                            exceptionflag = true;

                        if (_respondentWeightInfo != null && _respondentWeightInfo.WeightingVariable != 0)
                            exceptionflag = true;

                        if (_alphaMatrixInfo != null && _alphaMatrixInfo.Type == AlphaMatrixType.Covariates)
                            exceptionflag = true;

                        if (exceptionflag)
                            throw new Exception(String.Format("A respondent ({0}) could not be found in the demographics file.", respondent.RespondentID));
                    }
                }

                List<BuildRespondent.Task> tasks = new List<BuildRespondent.Task>();

                // i is the task's position in the file and the task list is consulted by that
                // position, so excluded tasks do not shift the indexes of later ones.
                for (int i = 0; i < respondent.Tasks.Length; i++)
                {
                    if (_taskListInfo != null && !_taskListInfo.GetIncludeTask(i)) continue;

                    Respondent.Task respTask = respondent.Tasks[i];

                    // With a conditional dependency, a task is kept only when the controlling
                    // variable's 0-based category is in the allowed list. Example: allowed cats
                    // {0, 2} and a stored value of 2 give category 1, so the task is dropped.
                    if (_variableInfo.DoesDependencyExist(_dependentVariable))
                    {
                        int var = -1;
                        int[] cats = null;
                        _variableInfo.GetDependency(_dependentVariable, ref var, ref cats);
                        if (!cats.Contains(Convert.ToInt32(respTask.Variables[var]) - 1))
                            continue;
                    }

                    // The matrix starts with zero columns and one row per dependent category. Each
                    // block below is appended on the right, so column order follows spec order,
                    // the same order CreateVariableLabelList and CreateVariableGroupList list.
                    double[][] xTask = MatrixExtensions.AllocateMatrix<double>(_dependentCategoryCount, 0);

                    // The constant block comes first, matching the first label and the first group
                    // entry produced by the static helpers.
                    if (_buildModelInfoProvider.IncludeAlternativeSpecificConstant)
                        xTask = MatrixExtensions.ConcatColumns(xTask, AlternativeSpecificConstant.Code(_dependentCategoryCount, _offstate));

                    for (int j = 0; j < _buildModelInfoProvider.NumVariableSpecs; j++)
                    {
                        if (!_buildModelInfoProvider.IsGroup(j))
                        {
                            int var = -1;
                            AttributeCodingMethod coding = AttributeCodingMethod.Linear;
                            int[] cats = null;
                            _buildModelInfoProvider.GetVariableSpec(j, ref var, ref coding, ref cats);

                            // A single spec with variable -1 adds no columns, the same rule the
                            // label, group and constraint helpers apply.
                            if (var == -1) continue;

                            switch (coding)
                            {
                                case AttributeCodingMethod.None:
                                    break;
                                case AttributeCodingMethod.PartWorth:
                                    // A value equal to double.Epsilon marks a missing attribute
                                    // level. Stored levels are 1-based, so one is subtracted
                                    // before coding.
                                    if (respTask.Variables[var] != double.Epsilon)
                                    {
                                        int[] pw = IndependentVariableCoder.PartWorth(_variableInfo, var, Convert.ToInt32(respTask.Variables[var]) - 1);

                                        double[][] xPw = MatrixExtensions.AllocateMatrix<double>(_dependentCategoryCount, pw.Length);

                                        // Only the rows listed in cats receive the coded values;
                                        // the other alternatives keep zeros in this block.
                                        // Example: cats {0, 2} with pw {1, 0} fills rows 0 and 2
                                        // and leaves row 1 zero.
                                        for (int r = 0; r < cats.Length; r++)
                                            for (int c = 0; c < pw.Length; c++)
                                                xPw[cats[r]][c] = pw[c];

                                        xTask = MatrixExtensions.ConcatColumns(xTask, xPw);
                                    }
                                    else
                                    {
                                        // A missing level still appends a zero block of category
                                        // count minus one columns, so every task has the same
                                        // width and all matrices line up.
                                        double[][] xPw = MatrixExtensions.AllocateMatrix<double>(_dependentCategoryCount, _variableInfo.GetVariableCategoryCount(var) - 1);

                                        xTask = MatrixExtensions.ConcatColumns(xTask, xPw);
                                    }
                                    break;
                                case AttributeCodingMethod.Linear:
                                    // Linear coding uses one column; a missing level leaves it
                                    // zero in every row.
                                    double[][] xUtility = MatrixExtensions.AllocateMatrix<double>(_dependentCategoryCount, 1);
                                    if (respTask.Variables[var] != double.Epsilon)
                                    {
                                        double lin = IndependentVariableCoder.Linear(_variableInfo, var, Convert.ToInt32(respTask.Variables[var]) - 1);
                                        for (int r = 0; r < cats.Length; r++)
                                            xUtility[cats[r]][0] = lin;
                                    }
                                    xTask = MatrixExtensions.ConcatColumns(xTask, xUtility);
                                    break;
                                case AttributeCodingMethod.LogLinear:
                                    double[][] xLogUtility = MatrixExtensions.AllocateMatrix<double>(_dependentCategoryCount, 1);
                                    if (respTask.Variables[var] != double.Epsilon)
                                    {
                                        double loglin = IndependentVariableCoder.LogLinear(_variableInfo, var, Convert.ToInt32(respTask.Variables[var]) - 1);
                                        for (int r = 0; r < cats.Length; r++)
                                            xLogUtility[cats[r]][0] = loglin;
                                    }
                                    xTask = MatrixExtensions.ConcatColumns(xTask, xLogUtility);
                                    break;
                                // Continuous coding copies the raw stored value into the listed
                                // rows, with no mapping to category values.
                                case AttributeCodingMethod.Continuous:
                                    double[][] xDirect = MatrixExtensions.AllocateMatrix<double>(_dependentCategoryCount, 1);
                                    if (respTask.Variables[var] != double.Epsilon)
                                    {
                                        for (int r = 0; r < cats.Length; r++)
                                            xDirect[cats[r]][0] = respTask.Variables[var];
                                    }
                                    xTask = MatrixExtensions.ConcatColumns(xTask, xDirect);
                                    break;
                                default:
                                    throw new Exception("Invalid coding");
                            }
                        }
                        else
                        {
                            // In a group spec, vars[v] is coded into row cats[v], so the two
                            // arrays are read in parallel.
                            string groupID = String.Empty;
                            int[] vars = null;
                            AttributeCodingMethod coding = AttributeCodingMethod.Linear;
                            int[] cats = null;
                            _buildModelInfoProvider.GetVariableSpec(j, ref groupID, ref vars, ref coding, ref cats);

                            switch (coding)
                            {
                                case AttributeCodingMethod.None:
                                    break;
                                case AttributeCodingMethod.PartWorth:
                                    // Each member gets its own part-worth vector; a missing member
                                    // contributes zeros of width category count minus one.
                                    List<int[]> pws = new List<int[]>();
                                    foreach (int v in vars)
                                    {
                                        if (respTask.Variables[v] != double.Epsilon)
                                            pws.Add(IndependentVariableCoder.PartWorth(_variableInfo, v, Convert.ToInt32(respTask.Variables[v]) - 1));
                                        else
                                            pws.Add(new int[_variableInfo.GetVariableCategoryCount(v) - 1]);
                                    }

                                    // The block width comes from the first member, so every member
                                    // must give a vector of at least that length and at most that
                                    // width is copied per row.
                                    double[][] xPw = MatrixExtensions.AllocateMatrix<double>(_dependentCategoryCount, pws[0].Length);

                                    for (int v = 0; v < pws.Count; v++)
                                    {
                                        int c = cats[v];
                                        for (int d = 0; d < pws[v].Length; d++)
                                            xPw[c][d] = pws[v][d];
                                    }

                                    xTask = MatrixExtensions.ConcatColumns(xTask, xPw);
                                    break;
                                case AttributeCodingMethod.Linear:
                                    {
                                        // Linear group coding centres and scales every member by
                                        // statistics pooled over all members' category values, so
                                        // levels stay comparable across alternatives. Example:
                                        // values {1, 2, 3} and {2, 4} pool to min 1, max 4 and
                                        // mean 2.4, so a level worth 3 codes to (3 − 2.4) / 3 =
                                        // 0.2.
                                        List<double> varCats = new List<double>();
                                        foreach (int v in vars)
                                            varCats.AddRange(_variableInfo.GetVariableCategoryValues(v));
                                        double min = varCats.Min();
                                        double max = varCats.Max();
                                        double ave = varCats.Average();

                                        double[][] xUtility = MatrixExtensions.AllocateMatrix<double>(_dependentCategoryCount, 1);
                                        for (int v = 0; v < vars.Length; v++)
                                        {
                                            int varIndex = vars[v];
                                            if (respTask.Variables[varIndex] != double.Epsilon)
                                            {
                                                int catValue = Convert.ToInt32(respTask.Variables[varIndex]) - 1;
                                                int catIdx = cats[v];
                                                // If every pooled value is equal, max − min is zero
                                                // and this double division gives NaN or infinity
                                                // instead of throwing.
                                                xUtility[catIdx][0] = (_variableInfo.GetVariableCategoryValue(varIndex, catValue) - ave) / (max - min);
                                            }
                                        }

                                        xTask = MatrixExtensions.ConcatColumns(xTask, xUtility);
                                    }
                                    break;
                                case AttributeCodingMethod.LogLinear:
                                    {
                                        // Same scheme as the linear group, but on natural logs of
                                        // the category values; the range is recomputed from the
                                        // logged pool each time it is used.
                                        List<double> varCats = new List<double>();
                                        foreach (int v in vars)
                                            varCats.AddRange(_variableInfo.GetVariableCategoryValues(v).Select(d => Math.Log(d)));
                                        double ave = varCats.Average();

                                        double[][] xLogUtility = MatrixExtensions.AllocateMatrix<double>(_dependentCategoryCount, 1);
                                        for (int v = 0; v < vars.Length; v++)
                                        {
                                            int varIndex = vars[v];
                                            if (respTask.Variables[varIndex] != double.Epsilon)
                                            {
                                                int catValue = Convert.ToInt32(respTask.Variables[varIndex]) - 1;
                                                int catIdx = cats[v];
                                                xLogUtility[catIdx][0] = (Math.Log(_variableInfo.GetVariableCategoryValue(varIndex, catValue)) - ave) / (varCats.Max() - varCats.Min());
                                            }
                                        }

                                        xTask = MatrixExtensions.ConcatColumns(xTask, xLogUtility);
                                    }
                                    break;
                                case AttributeCodingMethod.Continuous:
                                    // Each member's raw value goes into its own row; missing
                                    // members leave their row zero.
                                    double[][] xDirect = MatrixExtensions.AllocateMatrix<double>(_dependentCategoryCount, 1);
                                    for (int v = 0; v < vars.Length; v++)
                                    {
                                        int var = vars[v];
                                        if (respTask.Variables[var] != double.Epsilon)
                                        {
                                            int c = cats[v];
                                            xDirect[c][0] = respTask.Variables[var];
                                        }
                                    }
                                    xTask = MatrixExtensions.ConcatColumns(xTask, xDirect);
                                    break;
                                default:
                                    throw new Exception("Invalid coding");
                            }
                        }
                    }

                    // Y is one-hot over the dependent categories and the stored value is 1-based.
                    // Example: a dependent value of 3 sets Y[2] to 1.0.
                    BuildRespondent.Task train = new BuildRespondent.Task();
                    train.X = xTask;
                    train.Y = new double[_dependentCategoryCount];
                    // A missing outcome is tolerated only for tasks already dropped by the
                    // conditional dependency check above; any task that reaches this point must
                    // have a value.
                    if (respTask.Variables[_dependentVariable] == double.Epsilon)
                        throw new Exception("A dependent variable value in the data file is missing and there is no applicable conditional dependency on another variable.");
                    train.Y[Convert.ToInt32(respTask.Variables[_dependentVariable]) - 1] = 1.0;

                    tasks.Add(train);
                }

                // When every task is excluded, Tasks is left unassigned but the status is still
                // OK; EstimateBuildSize checks for that case.
                if (tasks.Count > 0)
                    buildRespondent.Tasks = tasks.ToArray();

                return new BuildRespondentResult
                {
                    Status = BuildRespondentResultStatus.OK,
                    Respondent = buildRespondent,
                };
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns one label per design-matrix column, in the order GetNextRespondent and Code
        /// append blocks. Part-worth blocks get one label per column, numbered from 2; linear,
        /// log-linear and continuous specs get a single label. Every label passes through one
        /// shared UniqueLabelManager via Uniqueify.
        /// </summary>
        public static string[] CreateVariableLabelList(IVariableInfo varinfo, IBuildModelInfoProvider model)
        {
            List<string> labels = new List<string>();
            UniqueLabelManager ulm = new UniqueLabelManager(null);

            int dependentvar = model.DependentVariable;
            int depcatcount = varinfo.GetVariableCategoryCount(dependentvar);

            // The constant's labels come first and are built from the dependent category labels
            // and the offstate index found below.
            if (model.IncludeAlternativeSpecificConstant)
            {
                string[] deplabels = varinfo.GetVariableCategoryLabels(dependentvar).ToArray();
                int offstate = -1;
                for (int i = 0; i < depcatcount; i++)
                {
                    if (varinfo.GetVariableCategoryOffstate(model.DependentVariable, i))
                    {
                        offstate = i;
                        break;
                    }
                }
                labels.AddRange(AlternativeSpecificConstant.CreateVariableList(depcatcount, offstate, deplabels));
            }

            for (int i = 0; i < model.NumVariableSpecs; i++)
            {
                if (!model.IsGroup(i))
                {
                    int var = -1;
                    AttributeCodingMethod coding = AttributeCodingMethod.Linear;
                    int[] cats = null;
                    model.GetVariableSpec(i, ref var, ref coding, ref cats);

                    if (var == -1) continue;

                    switch (coding)
                    {
                        case AttributeCodingMethod.None:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            // Example: a variable labelled Price with 4 categories yields Price_2,
                            // Price_3 and Price_4, each followed by the coding description in
                            // brackets.
                            int count = varinfo.GetVariableCategoryCount(var) - 1;
                            for (int c = 0; c < count; c++)
                                labels.Add(ulm.Uniqueify(String.Format("{0}_{1} [{2}]", varinfo.GetVariableLabel(var), c + 2, coding.ToDescription()), true));
                            break;
                        case AttributeCodingMethod.Linear:
                            labels.Add(ulm.Uniqueify(String.Format("{0} [{1}]", varinfo.GetVariableLabel(var), coding.ToDescription()), true));
                            break;
                        case AttributeCodingMethod.LogLinear:
                            labels.Add(ulm.Uniqueify(String.Format("{0} [{1}]", varinfo.GetVariableLabel(var), coding.ToDescription()), true));
                            break;
                        case AttributeCodingMethod.Continuous:
                            labels.Add(ulm.Uniqueify(String.Format("{0} [{1}]", varinfo.GetVariableLabel(var), coding.ToDescription()), true));
                            break;
                        default:
                            throw new Exception("Invalid coding");
                    }
                }
                else
                {
                    string groupID = String.Empty;
                    int[] vars = null;
                    AttributeCodingMethod coding = AttributeCodingMethod.Linear;
                    int[] cats = null;
                    model.GetVariableSpec(i, ref groupID, ref vars, ref coding, ref cats);

                    switch (coding)
                    {
                        case AttributeCodingMethod.None:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            // Group part-worth labels use the group ID and the first member's
                            // category count, matching the block width used when coding.
                            int count = varinfo.GetVariableCategoryCount(vars[0]) - 1;
                            for (int c = 0; c < count; c++)
                                labels.Add(ulm.Uniqueify(String.Format("{0}_{1} [{2}]", groupID, c + 2, coding.ToDescription()), true));
                            break;
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.Continuous:
                        case AttributeCodingMethod.LogLinear:
                            labels.Add(ulm.Uniqueify(String.Format("{0} [{1}]", groupID, coding.ToDescription()), true));
                            break;
                        default:
                            throw new Exception("Invalid coding");
                    }
                }
            }

            return labels.ToArray();
        }

        /// <summary>
        /// Returns the column width of each block in design-matrix order. The constant block counts
        /// as dependent categories minus one, part-worth blocks as category count minus one, and
        /// every other coding as one. Specs coded None or with variable -1 add no entry. Example:
        /// constant on with 3 alternatives, a 4-level part-worth and a linear spec give {2, 3, 1}.
        /// </summary>
        public static int[] CreateVariableGroupList(IVariableInfo varinfo, IBuildModelInfoProvider model)
        {
            List<int> groups = new List<int>();

            int dependentvar = model.DependentVariable;
            int depcatcount = varinfo.GetVariableCategoryCount(dependentvar);

            if (model.IncludeAlternativeSpecificConstant)
                groups.Add(depcatcount - 1);

            for (int i = 0; i < model.NumVariableSpecs; i++)
            {
                if (!model.IsGroup(i))
                {
                    int var = -1;
                    AttributeCodingMethod coding = AttributeCodingMethod.Linear;
                    int[] cats = null;
                    model.GetVariableSpec(i, ref var, ref coding, ref cats);

                    if (var == -1) continue;

                    switch (coding)
                    {
                        case AttributeCodingMethod.None:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            groups.Add(varinfo.GetVariableCategoryCount(var) - 1);
                            break;
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.Continuous:
                        case AttributeCodingMethod.LogLinear:
                            groups.Add(1);
                            break;
                        default:
                            throw new Exception("Invalid coding");
                    }
                }
                else
                {
                    string groupID = String.Empty;
                    int[] vars = null;
                    AttributeCodingMethod coding = AttributeCodingMethod.Linear;
                    int[] cats = null;
                    model.GetVariableSpec(i, ref groupID, ref vars, ref coding, ref cats);

                    switch (coding)
                    {
                        case AttributeCodingMethod.None:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            groups.Add(varinfo.GetVariableCategoryCount(vars[0]) - 1);
                            break;
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.Continuous:
                        case AttributeCodingMethod.LogLinear:
                            groups.Add(1);
                            break;
                        default:
                            throw new Exception("Invalid coding");
                    }
                }
            }

            return groups.ToArray();
        }

        /// <summary>
        /// Turns enabled constraints into pairs of design-matrix column indexes, using the block
        /// widths from CreateVariableGroupList. Constraints that name a spec ID not in the list, or
        /// a spec coded None, add nothing, and constraint types other than the three handled are
        /// ignored. Returns null instead of an empty array when no pair results, including when
        /// constraints are disabled.
        /// </summary>
        public static int[][] CreateConstraintList(IVariableInfo varinfo, IBuildModelInfoProvider model, IConstraintInfo constraints)
        {
            List<int[]> constraintsList = new List<int[]>();

            if (constraints.Enabled)
            {
                int[] groups = CreateVariableGroupList(varinfo, model);
                // firsts[i] is the first column of block i, a running sum of the widths. Example:
                // widths {2, 3, 1} give firsts {0, 2, 5}.
                int[] firsts = new int[groups.Length];
                for (int i = 1; i < firsts.Length; i++)
                    firsts[i] = firsts[i - 1] + groups[i - 1];

                // vars holds the spec ID of each block in block order, so vars.IndexOf(id) indexes
                // groups and firsts; the empty entry fills the constant block's slot so the
                // indexes stay aligned.
                List<string> vars = new List<string>();
                if (model.IncludeAlternativeSpecificConstant)
                    vars.Add(String.Empty);
                for (int i = 0; i < model.NumVariableSpecs; i++)
                {
                    // This must match the filtering in CreateVariableGroupList, or the indexes
                    // into groups and firsts would point to the wrong blocks.
                    // Like CreateVariableGroupList, this loop also skips specs whose variable is
                    // -1.
                    AttributeCodingMethod coding = AttributeCodingMethod.PartWorth;
                    if (model.IsGroup(i))
                    {
                        string groupID = String.Empty;
                        int[] vs = null;
                        int[] cs = null;
                        model.GetVariableSpec(i, ref groupID, ref vs, ref coding, ref cs);
                    }
                    else
                    {
                        int v = -1;
                        int[] cs = null;
                        model.GetVariableSpec(i, ref v, ref coding, ref cs);
                        if (v == -1) continue;
                    }

                    // Specs coded None are left out here, matching their absence from the group
                    // list.
                    if (coding != AttributeCodingMethod.None)
                        vars.Add(model.GetVariableSpecID(i));
                }

                for (int i = 0; i < constraints.ConstraintCount; i++)
                {
                    Constraint c = constraints.GetConstraint(i);
                    ConstraintType t = c.Type;

                    switch (t)
                    {
                        case ConstraintType.PartWorth:
                            PartWorthConstraint dc = c as PartWorthConstraint;
                            int dindex = vars.IndexOf(dc.Variable);
                            if (dindex == -1)
                                continue;
                            // A category of 0 is written as the negated block width in its
                            // position, and any other category k maps to column firsts + k − 1.
                            // Example: a block starting at column 2 with width 3, Category1 0 and
                            // Category2 2 gives {−3, 3}.
                            if (dc.Category1 == 0)
                                constraintsList.Add(new int[] { -1 * groups[dindex], firsts[dindex] + dc.Category2 - 1 });
                            else if (dc.Category2 == 0)
                                constraintsList.Add(new int[] { firsts[dindex] + dc.Category1 - 1, -1 * groups[dindex] });
                            else
                                constraintsList.Add(new int[] { firsts[dindex] + dc.Category1 - 1, firsts[dindex] + dc.Category2 - 1 });
                            break;
                        case ConstraintType.LinearZero:
                            LinearZeroConstraint uc = c as LinearZeroConstraint;
                            int uindex = vars.IndexOf(uc.Variable);
                            if (uindex == -1)
                                continue;
                            // A single-linear constraint pairs the block's only column with
                            // int.MinValue, or with int.MaxValue when the comparator is
                            // GreaterThan.
                            int uboundary = int.MinValue;
                            if (uc.Comparator == ConstraintComparator.GreaterThan)
                                uboundary = int.MaxValue;
                            constraintsList.Add(new int[] { firsts[uindex], uboundary });
                            break;
                        case ConstraintType.TwoLinears:
                            TwoLinearsConstraint tc = c as TwoLinearsConstraint;
                            int tindex1 = vars.IndexOf(tc.Variable1);
                            int tindex2 = vars.IndexOf(tc.Variable2);
                            if (tindex1 != -1 && tindex2 != -1)
                            {
                                // For GreaterThan the first variable's column leads the pair; for
                                // any other comparator the two are swapped. If either variable is
                                // absent from vars, no pair is added.
                                if (tc.Comparator == ConstraintComparator.GreaterThan)
                                    constraintsList.Add(new int[] { firsts[tindex1], firsts[tindex2] });
                                else
                                    constraintsList.Add(new int[] { firsts[tindex2], firsts[tindex1] });
                            }
                            break;
                    }
                }
            }

            // Callers receive null, not an empty array, when there is nothing to enforce.
            if (constraintsList.Count > 0)
                return constraintsList.ToArray();
            return null;
        }

        /// <summary>
        /// Makes one full coding pass over the data to report the total serialized size, the column
        /// count and the number of respondents that produced tasks. Counting stops once the
        /// licensed respondent limit is reached. Any failure is written to the trace output and
        /// rethrown, and the using block disposes the Build on every path.
        /// </summary>
        public static EstimateBuildSizeResult EstimateBuildSize(ILicenseManager licenseManager, IData data, IDemographicData demographicData, ITaskListInfo taskListInfo, IRespondentFilterInfo respondentFilterInfo, IRespondentWeightInfo respondentWeightInfo, IAlphaMatrixInfo alphaMatrixInfo, IVariableInfo variableInfo, IBuildModelInfoProvider buildModelInfoProvider)
        {
            long size = 0;
            int varcount = 0;
            int count = 0;

            try
            {
                var limit = licenseManager.GetLicenseLimit(ProductCode.MBC, LicenseComponent.Respondents);

                using (var build = Build.Open(data, demographicData, taskListInfo, respondentFilterInfo, respondentWeightInfo, alphaMatrixInfo, variableInfo, buildModelInfoProvider))
                {
                    BuildRespondentResult br = build.GetNextRespondent();
                    // Rejected respondents and respondents with no tasks are read but not counted.
                    while (br.Status != BuildRespondentResultStatus.NoneLeft)
                    {
                        if (br.Status == BuildRespondentResultStatus.OK)
                        {
                            BuildRespondent respondent = br.Respondent;
                            if (respondent.Tasks != null && respondent.Tasks.Length > 0)
                            {
                                // The column count is taken from the first counted task, since
                                // every task has the same width.
                                if (varcount == 0)
                                    varcount = respondent.Tasks[0].X.ColumnCount();
                                size += respondent.GetSerializedSize();
                                count++;
                                // count rises only for respondents with tasks, so the license
                                // limit caps coded respondents rather than records read.
                                if (count >= limit)
                                    break;
                            }
                        }
                        br = build.GetNextRespondent();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                throw;
            }

            return new EstimateBuildSizeResult
            {
                BuildSize = size,
                VariableCount = varcount,
                BuiltRespondentCount = count,
            };
        }

        /// <summary>
        /// Codes one task vector into the same column layout GetNextRespondent produces. adTask is
        /// indexed by variable number and holds 1-based level codes, and a value equal to
        /// double.Epsilon marks a missing level. No dependency filtering, task exclusion or outcome
        /// vector is applied here.
        /// </summary>
        public static double[][] Code(double[] adTask, IVariableInfo varinfo, IBuildModelInfoProvider model)
        {
            int dependentvar = model.DependentVariable;
            int depcatcount = varinfo.GetVariableCategoryCount(dependentvar);
            int offstate = -1;
            // As in Open, the last flagged offstate category is kept.
            for (int i = 0; i < depcatcount; i++)
            {
                if (varinfo.GetVariableCategoryOffstate(dependentvar, i))
                    offstate = i;
            }

            double[][] xTask = MatrixExtensions.AllocateMatrix<double>(depcatcount, 0);

            if (model.IncludeAlternativeSpecificConstant)
                xTask = MatrixExtensions.ConcatColumns(xTask, AlternativeSpecificConstant.Code(depcatcount, offstate));

            for (int i = 0; i < model.NumVariableSpecs; i++)
            {
                if (!model.IsGroup(i))
                {
                    int var = -1;
                    AttributeCodingMethod coding = AttributeCodingMethod.Linear;
                    int[] cats = null;
                    model.GetVariableSpec(i, ref var, ref coding, ref cats);

                    if (var == -1) continue;

                    switch (coding)
                    {
                        case AttributeCodingMethod.None:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            {
                                // Missing levels are passed on to the coder as double.Epsilon
                                // rather than skipped, so IndependentVariableCoder decides what a
                                // missing level codes to.
                                double[] pw = IndependentVariableCoder.PartWorth(varinfo, var, adTask[var] == double.Epsilon ? double.Epsilon : adTask[var] - 1);

                                double[][] xPw = MatrixExtensions.AllocateMatrix<double>(depcatcount, pw.Length);

                                for (int r = 0; r < cats.Length; r++)
                                    for (int c = 0; c < pw.Length; c++)
                                        xPw[cats[r]][c] = pw[c];

                                xTask = MatrixExtensions.ConcatColumns(xTask, xPw);
                            }
                            break;
                        case AttributeCodingMethod.Linear:
                            {
                                double lin = IndependentVariableCoder.Linear(varinfo, var, adTask[var] == double.Epsilon ? double.Epsilon : adTask[var] - 1);

                                double[][] xUtility = MatrixExtensions.AllocateMatrix<double>(depcatcount, 1);
                                for (int r = 0; r < cats.Length; r++)
                                    xUtility[cats[r]][0] = lin;

                                xTask = MatrixExtensions.ConcatColumns(xTask, xUtility);
                            }
                            break;
                        case AttributeCodingMethod.LogLinear:
                            {
                                double loglin = IndependentVariableCoder.LogLinear(varinfo, var, adTask[var] == double.Epsilon ? double.Epsilon : adTask[var] - 1);

                                double[][] xLogUtility = MatrixExtensions.AllocateMatrix<double>(depcatcount, 1);
                                for (int r = 0; r < cats.Length; r++)
                                    xLogUtility[cats[r]][0] = loglin;

                                xTask = MatrixExtensions.ConcatColumns(xTask, xLogUtility);
                            }
                            break;
                        case AttributeCodingMethod.Continuous:
                            // A missing continuous value leaves the column zero; otherwise the
                            // value is copied into the listed rows.
                            double[][] xDirect = MatrixExtensions.AllocateMatrix<double>(depcatcount, 1);
                            if (adTask[var] != double.Epsilon)
                            {
                                for (int r = 0; r < cats.Length; r++)
                                    xDirect[cats[r]][0] = adTask[var];
                            }
                            xTask = MatrixExtensions.ConcatColumns(xTask, xDirect);
                            break;
                        default:
                            throw new Exception("Invalid coding");
                    }
                }
                else
                {
                    string groupID = String.Empty;
                    int[] vars = null;
                    AttributeCodingMethod coding = AttributeCodingMethod.Linear;
                    int[] cats = null;
                    model.GetVariableSpec(i, ref groupID, ref vars, ref coding, ref cats);

                    switch (coding)
                    {
                        case AttributeCodingMethod.None:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            // Every member is coded, missing or not, and the block width again
                            // comes from the first member.
                            List<double[]> pws = new List<double[]>();
                            foreach (int var in vars)
                                pws.Add(IndependentVariableCoder.PartWorth(varinfo, var, adTask[var] == double.Epsilon ? double.Epsilon : adTask[var] - 1));

                            double[][] xPw = MatrixExtensions.AllocateMatrix<double>(depcatcount, pws[0].Length);

                            for (int v = 0; v < pws.Count; v++)
                            {
                                int c = cats[v];
                                for (int d = 0; d < pws[v].Length; d++)
                                    xPw[c][d] = pws[v][d];
                            }

                            xTask = MatrixExtensions.ConcatColumns(xTask, xPw);
                            break;
                        case AttributeCodingMethod.Linear:
                            {
                                List<double> varCats = new List<double>();
                                foreach (int v in vars)
                                    varCats.AddRange(varinfo.GetVariableCategoryValues(v));
                                double min = varCats.Min();
                                double max = varCats.Max();
                                double ave = varCats.Average();

                                double[][] xUtility = MatrixExtensions.AllocateMatrix<double>(depcatcount, 1);
                                for (int v = 0; v < vars.Length; v++)
                                {
                                    int valNum = vars[v];
                                    int catIdx = cats[v];
                                    if (adTask[valNum] != double.Epsilon)
                                    {
                                        // The level is mapped with ValueCodeMapping.ToValue from
                                        // the raw code and the member's category values, then
                                        // scaled with the pooled min, max and mean.
                                        double valCode = ValueCodeMapping.ToValue(adTask[valNum], varinfo.GetVariableCategoryValues(valNum).ToArray());
                                        xUtility[catIdx][0] = (valCode - ave) / (max - min);
                                    }
                                }

                                xTask = MatrixExtensions.ConcatColumns(xTask, xUtility);
                            }
                            break;
                        case AttributeCodingMethod.LogLinear:
                            {
                                List<double> varCats = new List<double>();
                                foreach (int v in vars)
                                    varCats.AddRange(varinfo.GetVariableCategoryValues(v).Select(d => Math.Log(d)));
                                double ave = varCats.Average();

                                double[][] xLogUtility = MatrixExtensions.AllocateMatrix<double>(depcatcount, 1);
                                for (int v = 0; v < vars.Length; v++)
                                {
                                    int valueNum = vars[v];
                                    int catIdx = cats[v];
                                    if (adTask[valueNum] != double.Epsilon)
                                    {
                                        // Same mapping as the linear group, then the log of the
                                        // mapped value is scaled by the logged pool's mean and
                                        // range.
                                        double valCode = ValueCodeMapping.ToValue(adTask[valueNum], varinfo.GetVariableCategoryValues(valueNum).ToArray());
                                        xLogUtility[catIdx][0] = (Math.Log(valCode) - ave) / (varCats.Max() - varCats.Min());
                                    }
                                }

                                xTask = MatrixExtensions.ConcatColumns(xTask, xLogUtility);
                            }
                            break;
                        case AttributeCodingMethod.Continuous:
                            double[][] xDirect = MatrixExtensions.AllocateMatrix<double>(depcatcount, 1);
                            for (int v = 0; v < vars.Length; v++)
                            {
                                int var = vars[v];
                                int c = cats[v];
                                if (adTask[var] != double.Epsilon)
                                    xDirect[c][0] = adTask[var];
                            }
                            xTask = MatrixExtensions.ConcatColumns(xTask, xDirect);
                            break;
                        default:
                            throw new Exception("Invalid coding");
                    }
                }
            }

            return xTask;
        }

        /// <summary>
        /// Closes the data file if Open got as far as opening it; any exception from Close is
        /// swallowed so disposal never throws.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _dataFile?.Close();
            }
            catch
            {
            }
        }

        #endregion
    }
}
