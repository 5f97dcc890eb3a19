/*
 * Fits a multinomial logit model to respondents' choice tasks by Newton-Raphson and builds a text
 * report of the fit. Estimate first calls Initialize to get the weight sums and the null
 * log-likelihood. It then repeatedly asks ComputeGradient for a Newton direction, which also
 * leaves the inverted information matrix in aadCovariances, takes a scaled step, passes it through
 * Constrain, and keeps it only if ComputeLogLikelihood does not fall. The covariance diagonal then
 * gives the standard errors. GetPostEstimationData reads the final utilities, an efficiency
 * figure, the report and the warnings, so it belongs after Estimate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using BRASATEC.Analysis.Mathematics.Statistics;
using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Analysis.Mbc.Logit
{
    public class Logit
    {
        private ILogitDataProvider _logitDataProvider { get; set; }

        private StringBuilder strbReport = new StringBuilder();
        private StringBuilder strbWarnings = new StringBuilder();
        /// <summary>
        /// Maps each utility column to the first column of its variable group; it is filled once by
        /// ComputeFirstColumnInGroup and read by the two sum-to-zero constraint rules.
        /// </summary>
        private List<int> lstFirstColumnInGroup = new List<int>();

        private double[] adFinalUtilities;
        /// <summary>
        /// Holds the weighted information matrix while ComputeGradient accumulates it, then its
        /// inverse, which GetStdErrors and GetPostEstimationData read as the covariance of the
        /// estimates.
        /// </summary>
        private double[][] aadCovariances;
        /// <summary>
        /// Counts tasks, adding one per task whatever the weights, and is used to divide the
        /// log-likelihood when computing the per-task RLH figure.
        /// </summary>
        private double dSumTaskWeights;
        private double dSumRespWeights;
        /// <summary>
        /// Weight sum divided by the respondent count; gradients, covariances and log-likelihoods
        /// are divided by it so weighted totals stay on the scale of unit weights.
        /// </summary>
        private double dAvgRespWeight;
        /// <summary>
        /// Sum of the Y entries of all tasks, used as the sample size in the CAIC penalty.
        /// </summary>
        private double dSumResponses;
        private double dNullLogLikelihood;

        public Logit(ILogitDataProvider logitDataProvider)
        {
            _logitDataProvider = logitDataProvider;
        }

        /// <summary>
        /// Runs the fit and returns false only when the user cancels; the report is handed to
        /// SetFinalReport in every case, including when another exception propagates.
        /// </summary>
        public bool Estimate(ILogitProgress progress)
        {
            bool bSuccess = true;

            try
            {
                progress.ShowProgress();
                progress.AddMessage("Initializing...", 0);
                strbReport.Append(_logitDataProvider.BuildReport);
                this.Initialize();
                double[] adUtilities = new double[_logitDataProvider.NumVariables];
                // All-zero utilities are the start point. No constraint rule fires on zeros, and
                // zero utilities give each task -ln n, so the start matches the null
                // log-likelihood.
                this.Constrain(ref adUtilities);
                double[] adNewUtilities = new double[_logitDataProvider.NumVariables];
                double[] adGradient = new double[_logitDataProvider.NumVariables];
                // Both start at the null value, so the first step is kept only if it does at least
                // as well as equal choice shares, and the first convergence test measures the gain
                // over the null model.
                double dOldLogLikelihood = dNullLogLikelihood;
                double dNewLogLikelihood = dNullLogLikelihood;
                double dStep = _logitDataProvider.StepValue;
                DateTime startTime = DateTime.Now;

                int nIter = 0;
                for (nIter = 0; nIter < _logitDataProvider.MaxIterations; nIter++)
                {
                    bool bIllConditioned = false;
                    adGradient = this.ComputeGradient(adUtilities, out bIllConditioned);

                    for (int varIdx = 0; varIdx < _logitDataProvider.NumVariables; varIdx++)
                    {
                        // ComputeGradient already returns the full Newton direction (inverse
                        // information times score), so dStep only scales that step.
                        adNewUtilities[varIdx] = adUtilities[varIdx] + dStep * adGradient[varIdx];
                    }

                    this.Constrain(ref adNewUtilities);

                    double dTempLogLikelihoood = this.ComputeLogLikelihood(adNewUtilities);
                    // A step is accepted when the log-likelihood does not fall; a tie also counts
                    // as acceptance.
                    if (dTempLogLikelihoood >= dNewLogLikelihood)
                    {
                        dNewLogLikelihood = dTempLogLikelihoood;
                        adNewUtilities.CopyTo(adUtilities, 0);
                    }
                    else if (dStep > 0.1)
                    {
                        // A worse step shrinks dStep by 0.1 and reruns the same iteration number
                        // from the unchanged utilities; e.g. a StepValue of 0.5 is retried near
                        // 0.4, 0.3 and 0.2. Once dStep is no longer above 0.1, the next worse step
                        // ends the loop, and dStep is not restored after a later success.
                        dStep -= 0.1;
                        nIter--;
                        continue;
                    }
                    else
                    {
                        break;
                    }

                    // RLH is the geometric mean likelihood per task: a log-likelihood of -100 over
                    // 100 tasks gives exp(-1), about 0.368. An infinite result is capped at
                    // double.MaxValue.
                    double dRawLikelihood = Math.Exp(dNewLogLikelihood / dSumTaskWeights);
                    if (double.IsPositiveInfinity(dRawLikelihood) || double.IsNegativeInfinity(dRawLikelihood))
                        dRawLikelihood = double.MaxValue;

                    progress.AddMessage(string.Format("Iteration {0}  Log-likelihood = {1}", nIter + 1, dNewLogLikelihood),
                        nIter * 1.0 / _logitDataProvider.MaxIterations);

                    strbReport.AppendLine("Iteration {0,4}  Log-likelihood = {1:F5}  Chi Sq = {2:F5}  RLH = {3:F5}",
                        nIter + 1, dNewLogLikelihood, 2 * (dNewLogLikelihood - dNullLogLikelihood), dRawLikelihood);

                    // Convergence means the gain over the previous accepted log-likelihood fell
                    // below ConvergenceLimit; the elapsed time is then written in hours, minutes
                    // or seconds depending on its size.
                    if (dNewLogLikelihood - dOldLogLikelihood < _logitDataProvider.ConvergenceLimit)
                    {
                        TimeSpan elapsedTime = DateTime.Now - startTime;
                        if (elapsedTime.TotalHours > 1)
                        {
                            strbReport.AppendLine("*Converged after {0} hours, {1} minutes.",
                                elapsedTime.Hours, elapsedTime.Minutes);
                            break;
                        }
                        else if (elapsedTime.TotalMinutes > 1)
                        {
                            strbReport.AppendLine("*Converged after {0} minutes, {1} seconds.",
                                elapsedTime.Minutes, elapsedTime.Seconds);
                            break;
                        }
                        else
                        {
                            strbReport.AppendLine("*Converged after {0:F2} seconds.",
                                elapsedTime.TotalSeconds);
                            break;
                        }
                    }

                    dOldLogLikelihood = dNewLogLikelihood;
                    // An RLH above 0.99999 means the tasks are predicted almost perfectly, so the
                    // loop stops.
                    if (dRawLikelihood > 0.99999)
                        break;

                    // The step is kept, but because ComputeGradient used a ridge adjustment the
                    // iterations stop here, and this is recorded in both the report and the
                    // warnings.
                    if (bIllConditioned)
                    {
                        strbReport.AppendLine("**Warning: The data are ill-conditioned.  A ridge adjustment was made.");
                        strbWarnings.AppendLine("The data are ill-conditioned.  A ridge adjustment was made.");
                        break;
                    }

                    // Cancellation is polled once per accepted iteration; the exception is caught
                    // below, so Estimate returns false with the partial report.
                    if (progress.CheckForCancel())
                    {
                        strbReport.AppendLine("*Canceled by user");
                        throw new OperationCanceledException();
                    }
                }

                progress.AddMessage(string.Format("Converged in {0} iterations", nIter), 1);

                // nIter reaches MaxIterations only when the loop ran out, because every break
                // leaves it lower; this is how a missing convergence is detected.
                if (nIter == _logitDataProvider.MaxIterations)
                {
                    strbReport.Append("**Warning: The data did not converge.");
                    TimeSpan tsTotalTime = DateTime.Now - startTime;
                    if (tsTotalTime.TotalHours > 1)
                    {
                        strbReport.AppendLine("  Total elapsed time was {0} hours, {1} minutes.",
                            tsTotalTime.Hours, tsTotalTime.Minutes);
                    }
                    else if (tsTotalTime.TotalMinutes > 1)
                    {
                        strbReport.AppendLine("  Total elapsed time was {0} minutes, {1} seconds.",
                            tsTotalTime.Minutes, tsTotalTime.Seconds);
                    }
                    else
                    {
                        strbReport.AppendLine("  Total elapsed time was {0:F2} seconds.",
                            tsTotalTime.TotalSeconds);
                    }
                    strbWarnings.AppendLine("The data did not converge.");
                }

                strbReport.AppendLine();
                strbReport.AppendLine("Log-likelihood for this model =     {0,12:F5}", dNewLogLikelihood);
                strbReport.AppendLine("Log-likelihood for null model =     {0,12:F5}", dNullLogLikelihood);
                strbReport.AppendLine("                                    ------------");
                strbReport.AppendLine("                   Difference =     {0,12:F5}", dNewLogLikelihood - dNullLogLikelihood);
                // Chi-square is twice the gain over the null model, and relative chi-square
                // divides it by the number of variables.
                double dChiSq = 2 * (dNewLogLikelihood - dNullLogLikelihood);
                double dChiSqPerParameter = dChiSq / _logitDataProvider.NumVariables;
                // CAIC = -2LL + k(ln N + 1), with k variables and N the summed responses; e.g. k =
                // 5 and N = 100 add 5 × (4.605 + 1), about 28.03.
                double dCAIC = -2 * dNewLogLikelihood + _logitDataProvider.NumVariables * (Math.Log(dSumResponses) + 1);
                // Percent certainty is 100 × (1 − LL/nullLL): a null value of -200 and a model
                // value of -150 give 25.
                double dPercentCertainty = -100 * (dNewLogLikelihood - dNullLogLikelihood) / dNullLogLikelihood;
                strbReport.AppendLine();
                strbReport.AppendLine("Percent Certainty                 = {0,12:F5}", dPercentCertainty);
                strbReport.AppendLine("Consistent Akaike Info Criterion  = {0,12:F5}", dCAIC);
                strbReport.AppendLine("Chi-Square                        = {0,12:F5}", dChiSq);
                strbReport.AppendLine("Relative Chi-Square               = {0,12:F5}", dChiSqPerParameter);
                // Standard errors come from the covariance left by the last ComputeGradient call,
                // evaluated at the utilities that call received.
                adUtilities.CopyTo(adFinalUtilities, 0);
                double[] adStdErrors = this.GetStdErrors();
                string[] astrLabels = _logitDataProvider.VariableLabels.ToArray();
                strbReport.AppendLine();
                strbReport.AppendLine();
                strbReport.AppendLine("         Effect        Std Err       t Ratio      Variable");
                for (int varIdx = 0; varIdx < _logitDataProvider.NumVariables; varIdx++)
                {
                    // Errors of 100 or more print asterisks in place of the error and t ratio. A
                    // NaN error, from a negative diagonal entry, also fails this test and prints
                    // asterisks.
                    if (adStdErrors[varIdx] < 100)
                    {
                        strbReport.AppendLine("{0,3}  {1,12:F5}  {2,12:F5}  {3,12:F5}    {4}",
                            varIdx + 1, adFinalUtilities[varIdx], adStdErrors[varIdx],
                            adFinalUtilities[varIdx] / adStdErrors[varIdx], astrLabels[varIdx]);
                    }
                    else
                    {
                        strbReport.AppendLine("{0,3}  {1,12:F5}       *******       *******    {2}",
                            varIdx + 1, adFinalUtilities[varIdx], astrLabels[varIdx]);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                bSuccess = false;
            }
            catch
            {
                throw;
            }
            finally
            {
                progress.SetFinalReport(bSuccess, strbReport.ToString());
            }
            return bSuccess;
        }

        /// <summary>
        /// Needs a finished Estimate, since Initialize allocates the arrays read here; utilities
        /// returns the internal array itself, not a copy.
        /// </summary>
        public void GetPostEstimationData(out double[] utilities, out double dEfficiency, out string report, out string warnings)
        {
            utilities = adFinalUtilities;
            double determinant = LinearAlgebra.Determinant(aadCovariances);
            if (determinant > 0)
            {
                // Efficiency is det(covariance)^(-1/k): a determinant of 1e-6 with three variables
                // gives 100. A non-positive determinant reports -1.
                dEfficiency = Math.Pow(determinant, -1.0 / _logitDataProvider.NumVariables);
            }
            else
            {
                dEfficiency = -1;
            }
            report = strbReport.ToString();
            warnings = strbWarnings.ToString();
        }

        /// <summary>
        /// In one pass over the respondents, sums weights, tasks and responses and builds the null
        /// log-likelihood, then allocates the result arrays; Estimate calls it once before any
        /// iteration.
        /// </summary>
        private void Initialize()
        {
            // Without respondent weights, the weight sum is simply the respondent count, which
            // gives an average weight of one.
            if (_logitDataProvider.UseRespondentWeights)
                dSumRespWeights = 0;
            else
                dSumRespWeights = _logitDataProvider.NumRespondents;
            dSumTaskWeights = 0;
            dSumResponses = 0;
            dNullLogLikelihood = 0;
            for (int respIdx = 0; respIdx < _logitDataProvider.NumRespondents; respIdx++)
            {
                BuildRespondent respondent = _logitDataProvider.GetRespondent(respIdx);

                if (_logitDataProvider.UseRespondentWeights)
                    dSumRespWeights += respondent.Weight;
                double dLocalResponses = 0;
                foreach (BuildRespondent.Task task in respondent.Tasks)
                {
                    dSumTaskWeights++;
                    dLocalResponses += task.Y.Sum();
                    // The null model gives each alternative probability 1/n, so each task adds -ln
                    // n times the respondent weight, e.g. -ln 4 for four alternatives.
                    dNullLogLikelihood -= respondent.Weight * Math.Log(task.Y.Length);
                }

                dSumResponses += dLocalResponses;
            }
            // With no respondents the sum is zero in either mode, so that case also throws here.
            if (dSumRespWeights == 0)
                throw new Exception("The respondent weights sum to zero.  Please adjust the weighting.");
            // With weights 2 and 4 the average is 3, so after the divisions by it they count as
            // 2/3 and 4/3.
            dAvgRespWeight = dSumRespWeights / _logitDataProvider.NumRespondents;
            dNullLogLikelihood /= dAvgRespWeight;

            adFinalUtilities = new double[_logitDataProvider.NumVariables];
            aadCovariances = MatrixExtensions.AllocateMatrix<double>(_logitDataProvider.NumVariables);
        }

        /// <summary>
        /// Returns the Newton direction for the current utilities. It accumulates the weighted
        /// score and information matrix of the multinomial logit over all tasks, scales both by the
        /// average weight, and adds a ridge if the matrix is near singular. It then inverts the
        /// matrix into aadCovariances and multiplies the inverse by the score. bIllConditioned
        /// reports whether the ridge was used.
        /// </summary>
        private double[] ComputeGradient(double[] adUtilities, out bool bIllConditioned)
        {
            bIllConditioned = false;
            double[] adGradient = new double[_logitDataProvider.NumVariables];
            double[] adHelper = new double[_logitDataProvider.NumVariables];

            aadCovariances.InitializeZero();

            for (int respIdx = 0; respIdx < _logitDataProvider.NumRespondents; respIdx++)
            {
                BuildRespondent respondent = _logitDataProvider.GetRespondent(respIdx);
                for (int taskIdx = 0; taskIdx < respondent.Tasks.Length; taskIdx++)
                {
                    int numAlternatives = respondent.Tasks[taskIdx].Y.Length;

                    // Compute the predicted value
                    double[] adYHat = LinearAlgebra.Multiply(respondent.Tasks[taskIdx].X, adUtilities).Select(x => Math.Exp(x)).ToArray();
                    // Dividing the exponentials by their sum gives softmax choice probabilities;
                    // e.g. scores 0 and ln 3 give 0.25 and 0.75.
                    adYHat = adYHat.Select(x => x / adYHat.Sum()).ToArray();

                    // Compute weighted X means
                    adHelper.InitializeZero();
                    // adHelper becomes the probability-weighted mean row of X for this task.
                    for (int altIdx = 0; altIdx < numAlternatives; altIdx++)
                    {
                        for (int varIdx = 0; varIdx < _logitDataProvider.NumVariables; varIdx++)
                        {
                            adHelper[varIdx] += respondent.Tasks[taskIdx].X[altIdx][varIdx] * adYHat[altIdx];
                        }
                    }

                    // Subtract weighted X means from X data
                    for (int altIdx = 0; altIdx < numAlternatives; altIdx++)
                    {
                        for (int varIdx = 0; varIdx < _logitDataProvider.NumVariables; varIdx++)
                        {
                            // The centering is written into the task's X rows. The same vector is
                            // subtracted from every alternative, so X·b shifts by a constant per
                            // task and the probabilities and log-likelihood stay unchanged.
                            respondent.Tasks[taskIdx].X[altIdx][varIdx] -= adHelper[varIdx];
                        }
                    }

                    // Find out which alternative was chosen
                    int chosenIdx = Array.FindIndex(respondent.Tasks[taskIdx].Y, y => y != 0);

                    // Sum the partial gradients
                    for (int varIdx = 0; varIdx < _logitDataProvider.NumVariables; varIdx++)
                    {
                        // The score adds the centered row of the chosen alternative, taken as the
                        // first nonzero Y entry, so each task's Y needs at least one nonzero
                        // entry.
                        adGradient[varIdx] += respondent.Weight * respondent.Tasks[taskIdx].X[chosenIdx][varIdx];
                    }

                    // Add something to the covariances matrix for each alternative
                    for (int altIdx = 0; altIdx < numAlternatives; altIdx++)
                    {
                        double dYHat = adYHat[altIdx];
                        for (int varIdx1 = 0; varIdx1 < _logitDataProvider.NumVariables; varIdx1++)
                        {
                            for (int varIdx2 = 0; varIdx2 < _logitDataProvider.NumVariables; varIdx2++)
                            {
                                // The probability-weighted sum of outer products of the centered
                                // rows is the task's information matrix, the negated Hessian of
                                // its log-likelihood.
                                aadCovariances[varIdx1][varIdx2] += respondent.Weight * respondent.Tasks[taskIdx].X[altIdx][varIdx1] *
                                    respondent.Tasks[taskIdx].X[altIdx][varIdx2] * dYHat;
                            }
                        }
                    }
                }
            }

            // Weight the gradients and covariances
            if (dAvgRespWeight != 1.0)
            {
                // Dividing by the average weight matches the scaling of ComputeLogLikelihood and
                // of the null log-likelihood; when the average is exactly one the step is skipped.
                for (int varIdx = 0; varIdx < _logitDataProvider.NumVariables; varIdx++)
                {
                    adGradient[varIdx] /= dAvgRespWeight;
                    for (int varIdx2 = 0; varIdx2 < _logitDataProvider.NumVariables; varIdx2++)
                    {
                        aadCovariances[varIdx][varIdx2] /= dAvgRespWeight;
                    }
                }
            }

            // Deal with ill-conditioned data
            int numAttempts = 0;
            // While the determinant is under 1e-10, 1e-5 is added to every diagonal entry and the
            // test is repeated, up to 10000 times, so the ridge never exceeds 0.1 per entry. The
            // matrix is then inverted, and the inverse times the score is returned.
            while (numAttempts < 10000 && LinearAlgebra.Determinant(aadCovariances) < 0.0000000001)
            {
                bIllConditioned = true;
                for (int varIdx = 0; varIdx < _logitDataProvider.NumVariables; varIdx++)
                {
                    aadCovariances[varIdx][varIdx] += 0.00001;
                }
                numAttempts++;
            }

            // Compute the inverse of the covariances
            aadCovariances = LinearAlgebra.Inverse(aadCovariances);

            // Return the new gradient
            return LinearAlgebra.Multiply(aadCovariances, adGradient);
        }

        /// <summary>
        /// Sums each task's log-likelihood times its respondent's weight and divides by the average
        /// weight, so the result is comparable with dNullLogLikelihood.
        /// </summary>
        private double ComputeLogLikelihood(double[] adUtilities)
        {
            // Logit -> This is the partial sum
            double dSum = 0;

            for (int respIdx = 0; respIdx < _logitDataProvider.NumRespondents; respIdx++)
            {
                BuildRespondent respondent = _logitDataProvider.GetRespondent(respIdx);
                for (int taskIdx = 0; taskIdx < respondent.Tasks.Length; taskIdx++)
                {
                    dSum += ComputeTaskLogLikelihood(respondent.Tasks[taskIdx].X, respondent.Tasks[taskIdx].Y, adUtilities) *
                        respondent.Weight;
                }
            }

            return dSum / dAvgRespWeight;
        }

        /// <summary>
        /// Returns ln(Π exp(v_i)^y_i / Σ exp(v_i)) for the scores v = X·b; for a single chosen
        /// alternative this is the log of its softmax probability.
        /// </summary>
        private double ComputeTaskLogLikelihood(double[][] aadX, double[] adY, double[] adBetas)
        {
            int numA = aadX.RowCount();
            int numV = aadX.ColumnCount();

            double[] adXTimesB = LinearAlgebra.Multiply(aadX, adBetas);

            // Logit -> Adjust for numerical error
            double dMax = adXTimesB.Max();
            // Subtracting the largest score keeps every exponential at or below one, and it
            // cancels in the ratio when the Y entries sum to one. E.g. scores (2, 1, 0) become (0,
            // -1, -2), and choosing the first gives ln(1/1.503), about -0.408.
            for (int i = 0; i < numA; i++)
                adXTimesB[i] -= dMax;

            double temp11, temp12 = 0, temp2 = 1;
            for (int i = 0; i < numA; i++)
            {
                // Math.Pow with a zero exponent gives one, so unchosen alternatives leave the
                // numerator unchanged.
                temp2 *= Math.Pow(Math.Exp(adXTimesB[i]), adY[i]);
                temp12 += Math.Exp(adXTimesB[i]);
            }
            temp11 = temp2 / temp12;
            return Math.Log(temp11);
        }

        private double[] GetStdErrors()
        {
            double[] adStdErrors = new double[_logitDataProvider.NumVariables];
            for (int i = 0; i < _logitDataProvider.NumVariables; i++)
            {
                // Standard errors are square roots of the diagonal of the current covariance, the
                // inverted information matrix.
                adStdErrors[i] = Math.Sqrt(aadCovariances[i][i]);
            }
            return adStdErrors;
        }

        /// <summary>
        /// Each constraint row is a pair [first, second] whose sign or sentinel value picks the
        /// rule, and the utility array is changed in place. Passes over all rows repeat because
        /// fixing one rule can break another; they stop when a pass changes nothing, or throw after
        /// 10000 passes. A null Constraints leaves the utilities untouched.
        /// </summary>
        private void Constrain(ref double[] adUtilities)
        {
            if (_logitDataProvider.Constraints == null)
                return;

            // The column-to-group-start map is built on first use and reused afterwards.
            if (lstFirstColumnInGroup.Count == 0)
                this.ComputeFirstColumnInGroup();

            // Repairs move values 0.0001 past the midpoint or boundary instead of exactly onto it.
            double dAdjust = 0.0001;

            int nIter = 0;
            for (nIter = 0; nIter < 10000; nIter++)
            {
                bool bAdjusted = false;
                for (int constraintIdx = 0; constraintIdx < _logitDataProvider.Constraints.RowCount(); constraintIdx++)
                {
                    int firstIdx = _logitDataProvider.Constraints[constraintIdx][0];
                    int secondIdx = _logitDataProvider.Constraints[constraintIdx][1];

                    // A negative first entry triggers this rule when utility[second] is positive.
                    // That utility is halved and lowered by dAdjust, and half its old value plus
                    // dAdjust is subtracted from |first| columns starting at second's group start.
                    // E.g. with group start 3, first = -3, second = 4 and a utility of 0.6,
                    // columns 3 to 5 lose 0.3001, which leaves column 4 at -0.0002.
                    if (firstIdx < 0) // Sum to zero
                    {
                        if (adUtilities[secondIdx] > 0)
                        {
                            bAdjusted = true;
                            double dTemp2 = (adUtilities[secondIdx] / 2) + dAdjust;
                            adUtilities[secondIdx] = (adUtilities[secondIdx] / 2) - dAdjust;
                            for (int i = lstFirstColumnInGroup[secondIdx];
                                        i < (lstFirstColumnInGroup[secondIdx] + Math.Abs(firstIdx));
                                        i++)
                            {
                                adUtilities[i] = adUtilities[i] - dTemp2;
                            }
                        }
                    }
                    else if (secondIdx == int.MaxValue) // Non-negative
                    {
                        // A second entry of int.MaxValue clamps a negative utility[first] to zero.
                        if (adUtilities[firstIdx] < 0)
                        {
                            bAdjusted = true;
                            adUtilities[firstIdx] = 0;
                        }
                    }
                    else if (secondIdx == int.MinValue) // Non-positive
                    {
                        // int.MinValue is tested before the general negative case, so here it
                        // means non-positive, not a partial sum.
                        if (adUtilities[firstIdx] > 0)
                        {
                            bAdjusted = true;
                            adUtilities[firstIdx] = 0;
                        }
                    }
                    else if (secondIdx < 0) // Partial sum to zero
                    {
                        // This mirrors the sum-to-zero rule with the roles swapped. A negative
                        // utility[first] is halved and raised by dAdjust, and half its old value
                        // less dAdjust is subtracted from |second| columns starting at first's
                        // group start, which raises those columns.
                        if (adUtilities[firstIdx] < 0)
                        {
                            bAdjusted = true;
                            double dTemp2 = (adUtilities[firstIdx] / 2) - dAdjust;
                            adUtilities[firstIdx] = (adUtilities[firstIdx] / 2) + dAdjust;
                            for (int i = lstFirstColumnInGroup[firstIdx];
                                        i < (lstFirstColumnInGroup[firstIdx] + Math.Abs(secondIdx));
                                        i++)
                            {
                                adUtilities[i] = adUtilities[i] - dTemp2;
                            }
                        }
                    }
                    else // utility[firstIdx] >= utility[secondIdx]
                    {
                        // Otherwise utility[first] must be at least utility[second]. A violation
                        // moves both to their midpoint, split by dAdjust; e.g. 0.2 and 0.5 become
                        // 0.3501 and 0.3499.
                        if (adUtilities[firstIdx] < adUtilities[secondIdx])
                        {
                            bAdjusted = true;
                            double dTemp2 = (adUtilities[firstIdx] + adUtilities[secondIdx]) / 2;
                            adUtilities[firstIdx] = dTemp2 + dAdjust;
                            adUtilities[secondIdx] = dTemp2 - dAdjust;
                        }
                    }
                }
                if (!bAdjusted)
                    break;
            }

            // A break leaves nIter below 10000, so equality means that all 10000 passes still made
            // changes.
            if (nIter == 10000)
                throw new Exception("The constraints could not be satisfied.  Please try fewer constraints.");
        }

        private void ComputeFirstColumnInGroup()
        {
            int offsetIdx = 0;
            foreach (int variableGroupSize in _logitDataProvider.VariableGroups)
            {
                // Expands the group sizes into one start column per member; e.g. sizes {2, 3} give
                // [0, 0, 2, 2, 2].
                for (int i = 0; i < variableGroupSize; i++)
                    lstFirstColumnInGroup.Add(offsetIdx);
                offsetIdx += variableGroupSize;
            }
        }
    }
}
