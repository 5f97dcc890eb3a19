/*
 * Turns respondent task data into per-respondent regression matrices and derives the column
 * labels, column group sizes and solver constraints that go with them. Open checks the
 * demographics, the respondent filter and the category values of Linear and LogLinear variables,
 * then keeps the opened data file and the supplied inputs. Callers then call GetNextRespondent in
 * a loop until it reports NoneLeft, and dispose the Build to close the file. Each call reads one
 * respondent, applies the filter and covariate coding, and codes every included task into a row of
 * X with its response in Y. The static helpers walk the model specs in the same order, so their
 * label, group and constraint positions line up with the columns GetNextRespondent produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Desktop.Data.AlphaMatrixInfo;
using BRASATEC.Desktop.Data.HbReg.Core;
using BRASATEC.Desktop.Data.RespondentFilterInfo;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Licensing.LicenseManager;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Analysis.Build.HbReg
{
    /// <summary>
    /// Owns the data file that Open opens; the other inputs are only held, and Dispose does not
    /// close them.
    /// </summary>
    public class Build : IDisposable
    {
        /// <summary>
        /// Fails with an exception when the inputs cannot be built. A Linear or LogLinear spec
        /// needs at least one non-zero category value, so values {0, 0, 0} throw. LogLinear also
        /// rejects any negative value, so {1, 2, -1} throws. Specs whose variable index comes back
        /// as -1 are skipped.
        /// </summary>
        public static Build Open(
            IData data,
            IDemographicData demographics,
            ITaskListInfo tasklist,
            IRespondentFilterInfo respfilters,
            IAlphaMatrixInfo alphamatrix,
            IVariableInfo varinfo,
            IBuildModelInfoProvider model)
        {
            // An exception disposes the Build before it is passed on, so the data file opened
            // below is closed.
            var build = new Build();
            try
            {

                // data file file
                build.Data = data.OpenDataFile();

                // demographics
                build.Demographics = demographics;
                // The demographics file is read here, before the filter check below uses its
                // labels and before GetNextRespondent looks up respondents.
                if (demographics.IsDemographicDataAvailable)
                {
                    // read-in demographic info
                    demographics.ReadDemographicFile(CancellationToken.None);
                        // no reason to cancel here
                }

                // task list
                build.TaskList = tasklist;

                // respondent filter
                build.RespFilters = respfilters;
                // Runs only when demographics exist and a filter is enabled. A filter variable
                // greater than the label count is rejected: with 5 labels, variable 6 throws and 5
                // does not.
                if (demographics.IsDemographicDataAvailable && build.RespFilters != null && build.RespFilters.Enabled)
                {
                    // check that filter variables exist in the selected demographics
                    if (build.RespFilters.FilterVariables
                        .Where(f => f > demographics.DemographicLabels.Count())
                        .Count() > 0)
                    {
                        throw
                            new Exception(
                                "A respondent filter is defined for a demographic variable that does not exist in the file.");
                    }
                }

                // alpha matrix
                build.AlphaMatrix = alphamatrix;

                // info about each variable
                build.VariableInfo = varinfo;

                // model
                build.Model = model;
                // Cached so that GetNextRespondent can read the response column of every task.
                build.iDependentVariable = model.DependentVariable;
                for (int i = 0; i < model.VariableSpecCount; i++)
                {
                    // GetVariableSpec fills iVariable and eCoding by reference; an index of -1
                    // leaves the spec out.
                    int iVariable = -1;
                    AttributeCodingMethod eCoding = AttributeCodingMethod.Linear;
                    model.GetVariableSpec(i, ref iVariable, ref eCoding);
                    if (iVariable != -1)
                    {
                        // Coding methods other than Linear and LogLinear get no category-value
                        // check.
                        switch (eCoding)
                        {
                            case AttributeCodingMethod.Linear:
                                // Throws when the category values are all zero or there are none
                                // at all.
                                if (varinfo.GetVariableCategoryValues(iVariable)
                                    .Where(d => d != 0.0)
                                    .Count() == 0)
                                {
                                    throw
                                        new Exception(
                                            string.Format(
                                                "The category values for {0} are uninitialized.  Values can be set on the Variables tab.",
                                                varinfo.GetVariableLabel(iVariable)));
                                }
                                break;
                            case AttributeCodingMethod.LogLinear:
                                if (varinfo.GetVariableCategoryValues(iVariable)
                                    .Where(d => d != 0.0)
                                    .Count() == 0)
                                {
                                    throw
                                        new Exception(
                                            string.Format(
                                                "The category values for {0} are uninitialized.  Values can be set on the Variables tab.",
                                                varinfo.GetVariableLabel(iVariable)));
                                }
                                // The negative-value check applies to LogLinear only.
                                if (varinfo.GetVariableCategoryValues(iVariable)
                                    .Where(d => d < 0.0)
                                    .Count() > 0)
                                {
                                    throw
                                        new Exception(
                                            string.Format(
                                                "The category values for {0} have negative values.  Values for log-linear models may not be negative.",
                                                varinfo.GetVariableLabel(iVariable)));
                                }
                                break;
                        }
                    }
                }

                return build;
            }
            catch (Exception)
            {
                // Closes the data file opened above before rethrowing, so a failed Open does not
                // leave it open.
                build.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Returns NoneLeft at the end of the data, RejectedByRespFilter when the filter
        /// disqualifies the respondent, or OK with the built respondent. Each row holds an optional
        /// 1.0 constant and then the coded columns of each spec in order. The response comes from
        /// the dependent variable of the same task. Any exception is written to the trace and
        /// rethrown.
        /// </summary>
        public BuildRespondentResult GetNextRespondent()
        {
            Desktop.Data.HbReg.Core.Respondent respondent = new Desktop.Data.HbReg.Core.Respondent();
            // Each call advances the data file by one respondent, so a rejected respondent is used
            // up and the next call moves on.
            if (!Data.ReadNextRespondent(ref respondent))
            {
                return new BuildRespondentResult()
                {
                    Status = BuildRespondentResultStatus.NoneLeft
                };
            }
            try
            {
                BuildRespondent buildrespondent = new BuildRespondent();

                buildrespondent.ID = respondent.RespondentID;
                buildrespondent.Weight = 1;

                // Without demographic data, no filtering or covariate coding takes place and
                // Demographics stays null.
                if (Demographics.IsDemographicDataAvailable)
                {
                    double[] demographics;
                    if (Demographics.GetRespondent(buildrespondent.ID, out demographics))
                    {
                        // The filter is only applied when the respondent's demographic values were
                        // found.
                        if (RespFilters != null && RespFilters.Enabled && !RespFilters.IsQualified(demographics))
                        {
                            return new BuildRespondentResult()
                            {
                                Status = BuildRespondentResultStatus.RejectedByRespFilter
                            };
                        }
                        // Covariates are coded only for the Covariates alpha matrix type;
                        // otherwise Demographics stays null.
                        if (AlphaMatrix != null && AlphaMatrix.Type == AlphaMatrixType.Covariates)
                        {
                            buildrespondent.Demographics = AlphaMatrix.CodeCovariates(demographics);
                        }
                    }
                    else
                    {
                        // A respondent missing from the demographics file is an error only when
                        // the filter or covariate coding needs its values; otherwise it is built
                        // without them.
                        bool error = false;
                        if (RespFilters != null && RespFilters.Enabled)
                        {
                            error = true;
                        }
                        if (AlphaMatrix != null && AlphaMatrix.Type == AlphaMatrixType.Covariates)
                        {
                            error = true;
                        }
                        if (error)
                        {
                            throw
                                new Exception(
                                    string.Format("A respondent ({0}) could not be found in the demographics file.",
                                        respondent.RespondentID));
                        }
                    }
                }

                List<double[]> _listX = new List<double[]>();
                List<double> _listY = new List<double>();

                // i is the task's position in the respondent's data, and with no task list every
                // task is used.
                for (int i = 0; i < respondent.Tasks.Length; i++)
                {
                    if (TaskList == null || TaskList.GetIncludeTask(i))
                    {
                        // Build this task.
                        Respondent.Task task = respondent.Tasks[i];
                        List<double> x = new List<double>();
                        if (Model.IncludeConstant)
                        {
                            // The constant column matches the "Constant" label and the group size
                            // of 1 that the static helpers emit.
                            x.Add(1.0);
                        }
                        for (int j = 0; j < Model.VariableSpecCount; j++)
                        {
                            int iVariable = -1;
                            AttributeCodingMethod eCoding = AttributeCodingMethod.Linear;
                            Model.GetVariableSpec(j, ref iVariable, ref eCoding);
                            if (iVariable != -1)
                            {
                                switch (eCoding)
                                {
                                    case AttributeCodingMethod.None:
                                        break;
                                    case AttributeCodingMethod.PartWorth:
                                        // double.Epsilon marks a missing value here, as the
                                        // dependent-variable check below shows, and a missing or
                                        // zero level gets zeros instead. Stored levels are passed
                                        // to the coder as value - 1, so a stored 3 is coded as 2.
                                        if (task.Variables[iVariable] != double.Epsilon &&
                                            task.Variables[iVariable] != 0.0)
                                        {
                                            // This is a level.  Let's code it.
                                            int[] dummycoding = IndependentVariableCoder.PartWorth(VariableInfo,
                                                iVariable, Convert.ToInt32(task.Variables[iVariable]) - 1);
                                            x.AddRange(from i1 in dummycoding select (double) i1);
                                        }
                                        else
                                        {
                                            // Let's insert zeros.
                                            double[] dummycoding = new double[VariableInfo.GetVariableCategoryCount(iVariable) - 1];
                                            x.AddRange(dummycoding);
                                        }
                                        break;
                                    case AttributeCodingMethod.Linear:
                                        if (task.Variables[iVariable] != double.Epsilon &&
                                            task.Variables[iVariable] != 0.0)
                                        {
                                            // This is a level.  Let's code it.
                                            double xcoding = IndependentVariableCoder.Linear(VariableInfo, iVariable,
                                                Convert.ToInt32(task.Variables[iVariable]) - 1);
                                            x.Add(xcoding);
                                        }
                                        else
                                        {
                                            // Let's insert zeros.
                                            x.Add(0.0);
                                        }
                                        break;
                                    case AttributeCodingMethod.LogLinear:
                                        if (task.Variables[iVariable] != double.Epsilon &&
                                            task.Variables[iVariable] != 0.0)
                                        {
                                            // This is a level.  Let's code it.
                                            double xcoding = IndependentVariableCoder.LogLinear(VariableInfo, iVariable,
                                                Convert.ToInt32(task.Variables[iVariable]) - 1);
                                            x.Add(xcoding);
                                        }
                                        else
                                        {
                                            // Let's insert zeros.
                                            x.Add(0.0);
                                        }
                                        break;
                                    case AttributeCodingMethod.Continuous:
                                        // Unlike the level codings, a continuous 0.0 is kept as a
                                        // real value; only double.Epsilon becomes 0.0.
                                        if (task.Variables[iVariable] != double.Epsilon)
                                        {
                                            // This is a number.  Let's code it.
                                            x.Add(task.Variables[iVariable]);
                                        }
                                        else
                                        {
                                            // Let's insert a zero
                                            x.Add(0.0);
                                        }
                                        break;
                                    default:
                                        throw
                                            new Exception("Invalid coding");
                                }
                            }
                        }

                        // Each included task adds exactly one row, so rows of X and entries of Y
                        // stay paired by index.
                        _listX.Add(x.ToArray());

                        // A missing response has no substitute, so the whole respondent read
                        // fails.
                        if (task.Variables[iDependentVariable] == double.Epsilon)
                        {
                            throw new Exception(
                                "A dependent variable value in the data file is missing and there is no applicable conditional dependency on another variable.");
                        }
                        _listY.Add(task.Variables[iDependentVariable]);
                    }
                }

                // When the task list excludes every task, X and Y stay null; the callers in this
                // code skip such respondents.
                if (_listX.Count > 0)
                {
                    buildrespondent.X = _listX.ToArray();
                    buildrespondent.Y = _listY.ToArray();
                }

                return new BuildRespondentResult()
                {
                    Status = BuildRespondentResultStatus.OK,
                    Respondent = buildrespondent
                };
            }
            catch (Exception e)
            {
                // The message is written to the trace and the exception is rethrown unchanged.
                System.Diagnostics.Trace.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Produces one label per column, in the same order as GetNextRespondent's rows. A
        /// PartWorth variable gets one label for each category after the first: "Price" with 4
        /// categories gives "Price_2 [d]", "Price_3 [d]" and "Price_4 [d]", where d is
        /// eCoding.ToDescription(). Linear, LogLinear and Continuous variables get one label each.
        /// Every label goes through unique.Uniqueify. None and -1 specs add nothing, and unknown
        /// codings throw.
        /// </summary>
        public static string[] CreateVariableLabelList(IVariableInfo varinfo, IBuildModelInfoProvider model)
        {
            List<string> ret = new List<string>();

            var unique = new BRASATEC.Shared.UniqueLabelManager.UniqueLabelManager(null, false, false, null);

            int iDependentVariable = model.DependentVariable;

            // w0
            if (model.IncludeConstant)
            {
                ret.Add("Constant");
            }

            // all other x's not coded as all 0
            for (int i = 0; i < model.VariableSpecCount; i++)
            {
                int iVariable = -1;
                AttributeCodingMethod eCoding = AttributeCodingMethod.Linear;
                model.GetVariableSpec(i, ref iVariable, ref eCoding);
                if (iVariable != -1)
                {
                    switch (eCoding)
                    {
                        case AttributeCodingMethod.None:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            int icategories = varinfo.GetVariableCategoryCount(iVariable);
                            for (int j = 0; j < icategories - 1; j++)
                            {
                                ret.Add(unique.Uniqueify(string.Format("{0}_{1} [{2}]", varinfo.GetVariableLabel(iVariable), j + 2, eCoding.ToDescription()), true));
                            }
                            break;
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.LogLinear:
                        case AttributeCodingMethod.Continuous:
                            ret.Add(unique.Uniqueify(string.Format("{0} [{1}]", varinfo.GetVariableLabel(iVariable), eCoding.ToDescription()), true));
                            break;
                        default:
                            throw
                                new Exception("Invalid coding");
                    }
                }
            }

            // done
            return ret.ToArray();
        }

        /// <summary>
        /// Returns the column count of each model term in row order: 1 for the constant, categories
        /// - 1 for PartWorth, and 1 for Linear, LogLinear and Continuous. A constant, a 4-category
        /// PartWorth term and a Linear term give [1, 3, 1], and the sum, 5, is the row width.
        /// </summary>
        public static int[] CreateVariableGroupList(IVariableInfo varinfo, IBuildModelInfoProvider model)
        {
            List<int> ret = new List<int>();

            int iDependentVariable = model.DependentVariable;

            // w0
            if (model.IncludeConstant)
            {
                ret.Add(1);
            }

            // all other x's not coded as all 0
            for (int i = 0; i < model.VariableSpecCount; i++)
            {
                int iVariable = -1;
                AttributeCodingMethod eCoding = AttributeCodingMethod.Linear;
                model.GetVariableSpec(i, ref iVariable, ref eCoding);
                if (iVariable != -1)
                {
                    switch (eCoding)
                    {
                        case AttributeCodingMethod.None:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            ret.Add(varinfo.GetVariableCategoryCount(iVariable) - 1);
                            break;
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.LogLinear:
                        case AttributeCodingMethod.Continuous:
                            ret.Add(1);
                            break;
                        default:
                            throw
                                new Exception("Invalid coding");
                    }
                }
            }

            // done
            return ret.ToArray();
        }

        /// <summary>
        /// Turns the enabled constraints into pairs of column indices or sentinel values for the
        /// solver, using the group sizes to find each term's first column. Returns null, not an
        /// empty array, when constraints are disabled or none of them could be mapped.
        /// </summary>
        public static int[][] CreateConstraintList(IVariableInfo varinfo, IBuildModelInfoProvider model,
            IConstraintInfo constraints)
        {
            List<int[]> ret = new List<int[]>();

            if (constraints.Enabled)
            {
                int[] icoding = CreateVariableGroupList(varinfo, model);
                // ioffset holds the first column of each term: group sizes [1, 3, 1] give offsets
                // [0, 1, 4].
                int[] ioffset = new int[icoding.Length];
                for (int i = 1; i < ioffset.Length; i++)
                {
                    ioffset[i] = ioffset[i - 1] + icoding[i - 1];
                }

                // Create a list to look-up variable string index based on model spec index.
                List<string> listVariable = new List<string>();
                if (model.IncludeConstant)
                {
                    // A placeholder for the constant, so that positions in listVariable match
                    // positions in icoding and ioffset.
                    listVariable.Add(Guid.Empty.ToString());
                }
                for (int i = 0; i < model.VariableSpecCount; i++)
                {
                    int iVariable = -1;
                    AttributeCodingMethod eCoding = AttributeCodingMethod.PartWorth;
                    model.GetVariableSpec(i, ref iVariable, ref eCoding);
                    // Like the group list, this list skips specs whose variable is -1.
                    if (iVariable != -1 && eCoding != AttributeCodingMethod.None)
                    {
                        listVariable.Add(model.GetVariableSpecID(i));
                    }
                }

                // Convert each constraint into a comparitive relation the solver understands.
                for (int i = 0; i < constraints.ConstraintCount; i++)
                {
                    // This is the configuration constraint.
                    Constraint config = constraints.GetConstraint(i);

                    switch (config.Type)
                    {
                        case ConstraintType.PartWorth:
                            PartWorthConstraint partworthconstraint = config as PartWorthConstraint;
                            // A constraint whose variable is not in the model is skipped.
                            int indexVariableworth = listVariable.IndexOf(partworthconstraint.Variable);
                            if (indexVariableworth == -1)
                            {
                                continue;
                            }
                            // With the offsets above, a PartWorth term at position 1 with
                            // categories 2 and 3 gives [1 + 2 - 1, 1 + 3 - 1] = [2, 3]. A category
                            // of 0 is written as the negated group size instead, so Category1 = 0
                            // with Category2 = 3 gives [-3, 3].
                            if (partworthconstraint.Category1 == 0)
                            {
                                ret.Add(new int[]
                                {
                                        -1 * icoding[indexVariableworth],
                                        ioffset[indexVariableworth] + partworthconstraint.Category2 - 1
                                    });
                            }
                            else if (partworthconstraint.Category2 == 0)
                            {
                                ret.Add(new int[]
                                {
                                        ioffset[indexVariableworth] + partworthconstraint.Category1 - 1,
                                        -1 * icoding[indexVariableworth]
                                    });
                            }
                            else
                            {
                                ret.Add(new int[]
                                {
                                        ioffset[indexVariableworth] + partworthconstraint.Category1 - 1,
                                        ioffset[indexVariableworth] + partworthconstraint.Category2 - 1
                                    });
                            }
                            break;
                        case ConstraintType.LinearAgainstZero:
                            LinearZeroConstraint linearzeroconstraint = config as LinearZeroConstraint;
                            int indexVariableuni = listVariable.IndexOf(linearzeroconstraint.Variable);
                            if (indexVariableuni == -1)
                            {
                                continue;
                            }
                            // A linear term has a single column at its offset, paired with
                            // int.MaxValue for Increasing and int.MinValue for any other
                            // comparator.
                            int unlimit = int.MinValue;
                            if (linearzeroconstraint.Comparator == ConstraintComparator.Increasing)
                            {
                                unlimit = int.MaxValue;
                            }
                            ret.Add(new int[]
                                {
                                    ioffset[indexVariableuni],
                                    unlimit
                                });
                            break;
                        case ConstraintType.TwoLinears:
                            TwoLinearsConstraint twolinears = config as TwoLinearsConstraint;
                            int indexVariable0 = listVariable.IndexOf(twolinears.Variable1);
                            int indexVariable1 = listVariable.IndexOf(twolinears.Variable2);
                            // Added only when both variables are in the model. The order of the
                            // pair encodes the comparator: Increasing puts Variable1's column
                            // first, and anything else reverses the pair.
                            if (indexVariable0 != -1 && indexVariable1 != -1)
                            {
                                if (twolinears.Comparator == ConstraintComparator.Increasing)
                                {
                                    ret.Add(new int[]
                                {
                                        ioffset[indexVariable0],
                                        ioffset[indexVariable1]
                                    });
                                }
                                else
                                {
                                    ret.Add(new int[]
                                {
                                        ioffset[indexVariable1],
                                        ioffset[indexVariable0]
                                    });
                                }
                            }
                            break;
                        default:
                            // Who knows what this is?
                            continue;
                    } // switch (config.Type)
                } // for (int i = 0; i < constraints.ConstraintCount; i++)
            }

            if (ret.Count > 0)
            {
                return ret.ToArray();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Runs a full build pass and keeps only totals: serialized bytes, column count and the
        /// number of respondents with at least one row. Rejected respondents and respondents
        /// without rows are not counted. The pass stops once the count reaches the license's
        /// respondent limit, so the totals cover at most that many respondents.
        /// </summary>
        public static EstimateBuildSizeResult EstimateBuildSize(
            ILicenseManager licenseManager,
            IData data,
            IDemographicData demographicData,
            ITaskListInfo taskListInfo,
            IRespondentFilterInfo respondentFilterInfo,
            IAlphaMatrixInfo alphaMatrixInfo,
            IVariableInfo variableInfo,
            IBuildModelInfoProvider buildModelInfoProvider)
        {
            long estimatedBytes = 0;
            int numvars = 0;
            int matrices = 0;
            try
            {
                int maxMatrices = licenseManager.GetLicenseLimit(ProductCode.HbReg, LicenseComponent.Respondents);

                // The using block disposes the build, and so closes the data file, even when the
                // loop throws.
                using (var build = Build.Open(
                    data,
                    demographicData,
                    taskListInfo,
                    respondentFilterInfo,
                    alphaMatrixInfo,
                    variableInfo,
                    buildModelInfoProvider
                    ))
                {
                    BuildRespondentResult result = build.GetNextRespondent();
                    while (result.Status != BuildRespondentResultStatus.NoneLeft)
                    {
                        if (result.Status == BuildRespondentResultStatus.OK)
                        {
                            BuildRespondent br = result.Respondent;
                            if (br.X != null && br.X.RowCount() > 0)
                            {
                                // The column count comes from the first counted respondent, since
                                // every row has the same width for one model.
                                if (numvars == 0)
                                {
                                    numvars = br.X.ColumnCount();
                                }
                                estimatedBytes += br.GetSerializedSize();
                                matrices++;
                                // With a limit of 500, the pass stops right after the 500th
                                // counted respondent.
                                if (matrices >= maxMatrices)
                                {
                                    break;
                                }
                            }
                        }
                        result = build.GetNextRespondent();
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message);
                throw;
            }

            return new EstimateBuildSizeResult()
            {
                BuildSize = estimatedBytes,
                VariableCount = numvars,
                BuiltRespondentCount = matrices
            };
        }

        /// <summary>
        /// Codes one task's raw values into a row, in the same column order as GetNextRespondent.
        /// Missing values are not replaced here: a double.Epsilon level goes to the coder as it is,
        /// and any other level goes as value - 1. Continuous values are passed through unchanged,
        /// Epsilon included.
        /// </summary>
        public static double[] Code(
            double[] adTask, IVariableInfo varinfo, IBuildModelInfoProvider model)
        {
            int iDependentVariable = model.DependentVariable;

            List<double> x = new List<double>();

            // w0
            if (model.IncludeConstant)
            {
                x.Add(1.0);
            }

            // all other x's
            for (int i = 0; i < model.VariableSpecCount; i++)
            {
                int iVariable = -1;
                AttributeCodingMethod eCoding = AttributeCodingMethod.Linear;
                model.GetVariableSpec(i, ref iVariable, ref eCoding);
                if (iVariable != -1)
                {
                    switch (eCoding)
                    {
                        case AttributeCodingMethod.None:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            double[] dcoding = IndependentVariableCoder.PartWorth(varinfo, iVariable,
                                adTask[iVariable] == double.Epsilon ? double.Epsilon : adTask[iVariable] - 1);
                            x.AddRange(dcoding);
                            break;
                        case AttributeCodingMethod.Linear:
                            double coding = IndependentVariableCoder.Linear(varinfo, iVariable,
                                adTask[iVariable] == double.Epsilon ? double.Epsilon : adTask[iVariable] - 1);
                            x.Add(coding);
                            break;
                        case AttributeCodingMethod.LogLinear:
                            double logcoding = IndependentVariableCoder.LogLinear(varinfo, iVariable,
                                adTask[iVariable] == double.Epsilon ? double.Epsilon : adTask[iVariable] - 1);
                            x.Add(logcoding);
                            break;
                        case AttributeCodingMethod.Continuous:
                            x.Add(adTask[iVariable]);
                            break;
                        default:
                            throw
                                new Exception("Invalid coding");
                    }
                }
            }

            // done
            return x.ToArray();
        }

        /// <summary>
        /// Closes the data file if one was opened. Any exception from Close is swallowed, so a call
        /// from Open's catch block lets the original exception propagate.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (Data != null)
                {
                    Data.Close();
                }
            }
            catch
            {
            }
        }

        #region Private Members

        /// <summary>
        /// Opened by Open and closed by Dispose.
        /// </summary>
        private IDataFile Data;
        private IDemographicData Demographics;
        private ITaskListInfo TaskList;
        private IRespondentFilterInfo RespFilters;
        private IAlphaMatrixInfo AlphaMatrix;
        private IVariableInfo VariableInfo;
        private IBuildModelInfoProvider Model;

        /// <summary>
        /// Fields are filled only by Open, and GetNextRespondent relies on them.
        /// </summary>
        public Build()
        {
        }

        /// <summary>
        /// Set by Open from the model, and -1 until then.
        /// </summary>
        private int iDependentVariable = -1;

        #endregion
    }
}
