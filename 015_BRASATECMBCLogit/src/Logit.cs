using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BRASATEC.MBC.Logit
{
    public static class Logit
    {
        /// <summary>
        /// Estimate the model
        /// </summary>
        /// <param name="provider">The input data</param>
        /// <param name="progress">The interface for reporting progress (and warnings)</param>
        /// <param name="adUtilities">Output: The estimated utilities</param>
        /// <param name="strReport">Output: The report as a formatted string</param>
        /// <returns>Indication of success</returns>
        public static bool Estimate(ILogitDataProvider provider, ILogitProgress progress, ref double[] adUtilities, ref string strReport)
        {
            LogitImpl logit = new LogitImpl();
            if (!logit.Estimate(provider, progress))
                return false;

            double dVariance = 0;
            string strWarnings = string.Empty;
            logit.GetPostEstimationData(ref adUtilities, ref dVariance, ref strReport, ref strWarnings);

            return true;
        }
    }

    /// <summary>
    /// Enables choice-based logit model estimation
    /// </summary>
    internal class LogitImpl
    {
        StringBuilder strbReport = new StringBuilder();
        StringBuilder strbWarnings = new StringBuilder();
        List<int> lstFirstColumnInGroup = new List<int>();

        /// <summary>
        /// The final utilities
        /// </summary>
        double[] adFinalUtilities;
        double[,] aadCovariances;
        double dSumTaskWeights = 0;
        double dSumRespWeights = 0;
        double dAvgRespWeight = 0;
        double dSumResponses = 0;
        double dNullLogLikelihood = 0;

        ILogitDataProvider IData { get; set; }

        public bool Estimate(ILogitDataProvider data, ILogitProgress progress)
        {
            bool bSucceeded = true;

            try
            {
                progress.ShowProgress();
                progress.AddMessage("Initializing...", 0);

                // Copy the report from the data (defined at project level)
                strbReport.Append(data.BuildReport);

                // Set the members
                this.IData = data;

                // OK, go!
                Initialize();

                // Zero out the initial utilities
                double[] adCurrentUtilities = new double[IData.NumVariables];
                Constrain(ref adCurrentUtilities);

                // The new utilities
                double[] adNewUtilities = new double[IData.NumVariables];
                double[] adGradients = new double[IData.NumVariables];

                // The log-likelihoods
                double dLastLogLikelihood = dNullLogLikelihood;
                double dNewLogLikelihood = dNullLogLikelihood;

                // The step value
                double dStepValue = IData.StepValue;

                // For reporting
                DateTime dtStart = DateTime.Now;

                // Loop over the iterations
                int iIter = 0;
                for (iIter = 0; iIter < IData.MaxIterations; iIter++)
                {
                    // Update the utilities
                    bool bIllConditioned = false;
                    adGradients = ComputeGradient(adCurrentUtilities, ref bIllConditioned);
                    for (int iVar = 0; iVar < IData.NumVariables; iVar++)
                        adNewUtilities[iVar] = adCurrentUtilities[iVar] + dStepValue * adGradients[iVar];

                    // Constrain these utilities
                    Constrain(ref adNewUtilities);

                    // Compute the log-likelihood at these utilities
                    double dLL = ComputeLogLikelihood(adNewUtilities);

                    // If this is the best so far, then accept it.  Otherwise, if the step value is big enough, 
                    // then reduce it and try again.  Otherwise, just give up.
                    if (dLL >= dNewLogLikelihood)
                    {
                        dNewLogLikelihood = dLL;
                        adNewUtilities.CopyTo(adCurrentUtilities, 0);
                    }
                    else
                    {
                        if (dStepValue > 0.1)
                        {
                            // Back off the step in fixed 0.1 decrements and redo the same
                            // iteration number. From a step of 1.0 that allows nine retries (0.9
                            // down to 0.1) before the loop gives up.
                            dStepValue -= 0.1;
                            // Undo the coming increment so a retry with the smaller step does not
                            // use up an iteration.
                            iIter--;
                            continue;
                        }
                        else
                            break;
                    }

                    // Compute the likelihood ratio index (Rho-squared)
                    double dLRI = Math.Exp(dNewLogLikelihood / dSumTaskWeights);
                    // Math.Exp of a double never yields negative infinity, but either infinity is
                    // clamped so the report prints a finite number.
                    if (double.IsPositiveInfinity(dLRI) || double.IsNegativeInfinity(dLRI))
                        dLRI = double.MaxValue;

                    // Report
                    progress.AddMessage(string.Format("Iteration {0}  Log-likelihood = {1}", iIter + 1, dNewLogLikelihood), iIter * 1.0 / (double)IData.MaxIterations);
                    strbReport.AppendLine(string.Format("Iteration {0,4}  Log-likelihood = {1:F5}  Chi Sq = {2:F5}  RLH = {3:F5}", iIter + 1, dNewLogLikelihood, 2 * (dNewLogLikelihood - dNullLogLikelihood), dLRI));

                    // Check for convergence
                    if (dNewLogLikelihood - dLastLogLikelihood < IData.ConvergenceLimit)
                    {
                        TimeSpan ts = (DateTime.Now - dtStart);
                        if (ts.TotalHours > 1)
                            strbReport.AppendLine(string.Format("*Converged after {0} hours, {1} minutes.", ts.Hours, ts.Minutes));
                        else if (ts.TotalMinutes > 1)
                            strbReport.AppendLine(string.Format("*Converged after {0} minutes, {1} seconds.", ts.Minutes, ts.Seconds));
                        else
                            strbReport.AppendLine(string.Format("*Converged after {0:F2} seconds.", ts.TotalSeconds));
                        break;
                    }
                    dLastLogLikelihood = dNewLogLikelihood;

                    // If the LRI is near 1, then it could be 1.0 due to round-off error
                    if (dLRI > 0.99999)
                        break;

                    // Ill-conditioned?
                    if (bIllConditioned)
                    {
                        strbReport.AppendLine("**Warning: The data are ill-conditioned.  A ridge adjustment was made.");
                        strbWarnings.AppendLine("The data are ill-conditioned.  A ridge adjustment was made.");
                        break;
                    }

                    // Check for cancel
                    if (progress.CheckForCancel())
                    {
                        strbReport.AppendLine("*Canceled by user");
                        throw new OperationCanceledException();
                    }
                }
                // iIter counts completed passes. After a break it is the index of the breaking
                // iteration, not that plus one.
                progress.AddMessage(string.Format("Converged in {0} iterations", iIter), 1);

                // For non-convergence
                if (iIter == IData.MaxIterations)
                {
                    strbReport.Append("**Warning: The data did not converge.");
                    TimeSpan ts = (DateTime.Now - dtStart);
                    if (ts.TotalHours > 1)
                        strbReport.AppendLine(string.Format("  Total elapsed time was {0} hours, {1} minutes.", ts.Hours, ts.Minutes));
                    else if (ts.TotalMinutes > 1)
                        strbReport.AppendLine(string.Format("  Total elapsed time was {0} minutes, {1} seconds.", ts.Minutes, ts.Seconds));
                    else
                        strbReport.AppendLine(string.Format("  Total elapsed time was {0:F2} seconds.", ts.TotalSeconds));

                    strbWarnings.AppendLine("The data did not converge.");
                }

                strbReport.AppendLine();

                // Print the log-likelihood (gross)
                strbReport.AppendLine(string.Format("Log-likelihood for this model =     {0,12:F5}", dNewLogLikelihood));
                strbReport.AppendLine(string.Format("Log-likelihood for null model =     {0,12:F5}", dNullLogLikelihood));
                strbReport.AppendLine("                                    ------------");
                strbReport.AppendLine(string.Format("                   Difference =     {0,12:F5}", dNewLogLikelihood - dNullLogLikelihood));

                double dChiSquare = 2.0 * (dNewLogLikelihood - dNullLogLikelihood);
                double dRelChiSq = dChiSquare / (double)IData.NumVariables;
                // Consistent AIC: -2LL + k(ln N + 1). For example, LL = -50, k = 4 and N = 100
                // give 100 + 4(4.605 + 1) = 122.42.
                double dCAIC = -2 * dNewLogLikelihood + IData.NumVariables * (Math.Log(dSumResponses) + 1);

                // The share of the null log-likelihood that the model recovers. For example, a
                // null of -100 and a model of -60 give 40.
                double dPctCertainty = -100 * (dNewLogLikelihood - dNullLogLikelihood) / dNullLogLikelihood;

                strbReport.AppendLine();
                strbReport.AppendLine(string.Format("Percent Certainty                 = {0,12:F5}", dPctCertainty));
                strbReport.AppendLine(string.Format("Consistent Akaike Info Criterion  = {0,12:F5}", dCAIC));
                strbReport.AppendLine(string.Format("Chi-Square                        = {0,12:F5}", dChiSquare));
                strbReport.AppendLine(string.Format("Relative Chi-Square               = {0,12:F5}", dRelChiSq));

                // Save these utilities
                adCurrentUtilities.CopyTo(adFinalUtilities, 0);

                // Get the std err of the utilities
                double[] adStdErr = GetStdErrors();

                // Print the utilities
                strbReport.AppendLine();
                strbReport.AppendLine();
                strbReport.AppendLine("         Effect        Std Err       t Ratio      Variable");
                string[] astrVarLabels = IData.VariableLabels.ToArray();
                for (int iVar = 0; iVar < IData.NumVariables; iVar++)
                {
                    // Standard errors of 100 or more are masked with asterisks instead of printing
                    // a t ratio.
                    if (adStdErr[iVar] < 100)
                    {
                        strbReport.AppendLine(string.Format("{0,3}  {1,12:F5}  {2,12:F5}  {3,12:F5}    {4}", iVar + 1, adFinalUtilities[iVar], adStdErr[iVar], adFinalUtilities[iVar] / adStdErr[iVar], astrVarLabels[iVar]));
                    }
                    else
                    {
                        strbReport.AppendLine(string.Format("{0,3}  {1,12:F5}       *******       *******    {2}", iVar + 1, adFinalUtilities[iVar], astrVarLabels[iVar]));
                    }
                }
            }
            catch (OperationCanceledException)
            {
                bSucceeded = false;
            }
            catch
            {
                // Rethrow so callers see the original exception. The finally block still posts the
                // partial report.
                throw;
            }
            finally
            {
                // Runs on success, cancel and failure alike, so the progress sink always receives
                // whatever report exists.
                progress.SetFinalReport(bSucceeded, strbReport.ToString());
            }

            return bSucceeded;
        }

        public void GetPostEstimationData(ref double[] adUtilities, ref double dDEfficiency, ref string strReport, ref string strWarnings)
        {
            // The utilities
            adUtilities = adFinalUtilities;

            // Compute the D-efficiency
            double dDeterminant = Determinant(aadCovariances);
            // D-efficiency is det(Cov)^(-1/k). A non-positive determinant is reported as -1, since
            // the power is undefined there.
            if (dDeterminant > 0)
                dDEfficiency = Math.Pow(dDeterminant, -1.0 / (double)IData.NumVariables);
            else
                dDEfficiency = -1;

            // The report
            strReport = strbReport.ToString();
            strWarnings = strbWarnings.ToString();
        }

        /// <summary>
        /// Initialize before the iterations can be performed
        /// </summary>
        void Initialize()
        {
            // Without weights each respondent counts 1, so the average weight is exactly 1 and
            // later divisions are skipped.
            if (IData.UseRespondentWeights)
                dSumRespWeights = 0;
            else
                dSumRespWeights = (double)IData.NumRespondents;

            dSumTaskWeights = 0;
            dSumResponses = 0;

            // The sum of log(J)
            dNullLogLikelihood = 0;
            for (int iResp = 0; iResp < IData.NumRespondents; iResp++)
            {
                var resp = IData.GetRespondent(iResp);
                if (IData.UseRespondentWeights)
                    dSumRespWeights += resp.Weight;

                double dRespSumResponses = 0;
                foreach (var task in resp.Tasks)
                {
                    // Counts tasks, not weights. It is the RLH denominator even when respondents
                    // are weighted.
                    dSumTaskWeights++;
                    dRespSumResponses += task.Y.Sum();
                    // The null model gives each of J alternatives probability 1/J. Each task adds
                    // -ln J, so 3 alternatives add about -1.0986.
                    dNullLogLikelihood -= Math.Log((double)task.Y.Length);
                }
                dSumResponses += dRespSumResponses;
            }

            // Guards the division below and the later division by the average weight.
            if (dSumRespWeights == 0)
                throw new Exception("The respondent weights sum to zero.  Please adjust the weighting.");

            dAvgRespWeight = dSumRespWeights / (double)IData.NumRespondents;

            // Utilities, covariances
            adFinalUtilities = new double[IData.NumVariables];
            aadCovariances = new double[IData.NumVariables, IData.NumVariables];
        }

        /// <summary>
        /// Compute the gradient which is used in the iterations
        /// </summary>
        /// <param name="adUtilities"></param>
        /// <returns></returns>
        double[] ComputeGradient(double[] adUtilities, ref bool bIllConditioned)
        {
            // Vectors for the gradients
            double[] adGradients = new double[IData.NumVariables];
            double[] adExpectedValues = new double[IData.NumVariables];

            // Initialize covariance matrix to zero
            aadCovariances.InitializeZero();

            for (int iResp = 0; iResp < IData.NumRespondents; iResp++)
            {
                var resp = IData.GetRespondent(iResp);
                for (int iTask = 0; iTask < resp.Tasks.Length; iTask++)
                {
                    // Current task features
                    int iJ = resp.Tasks[iTask].Y.Length;

                    // Compute the utility of each alt in this task using current betas
                    double[] adYHat = Multiply(resp.Tasks[iTask].X, adUtilities).Select(x => Math.Exp(x)).ToArray();
                    // adYHat.Sum() is taken inside the lambda over the original array, so every
                    // element divides by the same total.
                    adYHat = adYHat.Select(x => x / adYHat.Sum()).ToArray();

                    // Compute the expected value for each attribute (one-way data as a sum of two-way data)
                    adExpectedValues.InitializeZero();
                    for (int iN = 0; iN < iJ; iN++)
                        for (int iVar = 0; iVar < IData.NumVariables; iVar++)
                            adExpectedValues[iVar] += resp.Tasks[iTask].X[iN, iVar] * adYHat[iN];

                    // Compute X - Expected Value for each element
                    for (int iN = 0; iN < iJ; iN++)
                        for (int iVar = 0; iVar < IData.NumVariables; iVar++)
                            resp.Tasks[iTask].X[iN, iVar] -= adExpectedValues[iVar];

                    // Loop over the alternative (it may not always be the first alt)
                    int iChosen = Array.FindIndex(resp.Tasks[iTask].Y, y => !y.Equals(0.0));

                    // Gradient computation
                    for (int iVar = 0; iVar < IData.NumVariables; iVar++)
                        adGradients[iVar] += resp.Weight * resp.Tasks[iTask].X[iChosen, iVar];

                    // Covariance computation
                    for (int iN = 0; iN < iJ; iN++)
                    {
                        double dVarN = adYHat[iN];
                        for (int iV1 = 0; iV1 < IData.NumVariables; iV1++)
                            for (int iV2 = 0; iV2 < IData.NumVariables; iV2++)
                                aadCovariances[iV1, iV2] += resp.Weight * resp.Tasks[iTask].X[iN, iV1] * resp.Tasks[iTask].X[iN, iV2] * dVarN;
                    }
                }
            }

            // Divide these statistics by the average respondent weight
            if (dAvgRespWeight != 1)
            {
                for (int i = 0; i < IData.NumVariables; i++)
                {
                    adGradients[i] /= dAvgRespWeight;

                    // Covariance
                    for (int j = 0; j < IData.NumVariables; j++)
                        aadCovariances[i, j] /= dAvgRespWeight;
                }
            }

            // First check if the covariance matrix is singular.  If so, then add a small number to
            // the diagonal elements until the matrix becomes invertible
            double dTol = 1.0E-10;
            // At most 10000 ridge increments of 1e-5, that is a total diagonal shift of up to 0.1.
            // After that the inverse is attempted regardless.
            for (int iCtr = 0; iCtr < 10000; iCtr++)
            {
                // Written as !(< tol) so that a NaN determinant also ends the loop.
                if (!(Determinant(aadCovariances) < dTol))
                    break;

                bIllConditioned = true;

                // Add a small constant to the diagonal of the covariance matrix
                for (int i = 0; i < IData.NumVariables; i++)
                    aadCovariances[i, i] += 0.00001;
            }

            aadCovariances = Inverse(aadCovariances);
            return Multiply(aadCovariances, adGradients);
        }

        double ComputeLogLikelihood(double[] adUtilities)
        {
            double dLogLik = 0.0;
            for (int iResp = 0; iResp < IData.NumRespondents; iResp++)
            {
                var resp = IData.GetRespondent(iResp);
                for (int iTask = 0; iTask < resp.Tasks.Length; iTask++)
                    dLogLik += ComputeTaskLogLikelihood(resp.Tasks[iTask].X, resp.Tasks[iTask].Y, adUtilities) * resp.Weight;
            }

            // Same rescaling by average weight as the gradient, so step acceptance compares like
            // quantities.
            return dLogLik / dAvgRespWeight;
        }

        /// <summary>
        /// Computes the log-likelihood of a single task
        /// </summary>
        /// <param name="aadX"></param>
        /// <param name="adY"></param>
        /// <param name="adBetas"></param>
        /// <returns></returns>
        double ComputeTaskLogLikelihood(double[,] aadX, double[] adY, double[] adBetas)
        {
            int iN = aadX.GetLength(0);
            aadX.GetLength(1);

            double[] adLogUtilities = Multiply(aadX, adBetas);

            // Use max log(utility) to scale down for numerical precision reasons
            double dMaxLogUtility = adLogUtilities.Max();
            for (int i = 0; i < iN; i++)
                adLogUtilities[i] -= dMaxLogUtility;

            double dDenom = 0;
            double dNumerator = 1.0;
            for (int i = 0; i < iN; i++)
            {
                // With Y as 0/1, only the chosen alternative's term differs from 1. A fractional Y
                // raises that alternative to a partial power.
                dNumerator *= Math.Pow(Math.Exp(adLogUtilities[i]), adY[i]);
                dDenom += Math.Exp(adLogUtilities[i]);
            }

            // For example, shifted utilities of 0 (chosen) and -ln 3 give 1 / (1 + 1/3), so the
            // log is about -0.2877.
            return Math.Log(dNumerator / dDenom);
        }

        double[] GetStdErrors()
        {
            double[] adStdErr = new double[IData.NumVariables];
            for (int i = 0; i < IData.NumVariables; i++)
                adStdErr[i] = Math.Sqrt(aadCovariances[i, i]);

            return adStdErr;
        }

        /// <summary>
        /// Projects utilities back onto the constraints by repeated pairwise adjustments, passing
        /// until nothing changes.
        /// </summary>
        void Constrain(ref double[] adUtilities)
        {
            // If no constraints, return
            if (IData.Constraints == null)
                return;

            // Set up the first column in group array if not already 
            if (lstFirstColumnInGroup.Count == 0)
                ComputeFirstColumnInGroup();

            // Set up the epsilon, used to add a small amount to the new betas
            double dEpsilon = 0.0001;

            int iN = 0;
            for (iN = 0; iN < 10000; iN++)
            {
                // We may do this more than once for a constraint
                bool bChanged = false;

                // Loop over the constraints
                for (int iC = 0; iC < IData.Constraints.GetLength(0); iC++)
                {
                    // Simplify
                    int col1 = IData.Constraints[iC][0];
                    int col2 = IData.Constraints[iC][1];

                    // A negative col1 ties col2 to its group: |col1| is the group's size. Half of
                    // a positive utility is moved off, and the group's columns starting at its
                    // first are lowered.
                    if (col1 < 0)
                    {
                        if (adUtilities[col2] > 0)
                        {
                            bChanged = true;

                            // Epsilon pushes the result strictly past the boundary, so the
                            // constraint stays satisfied after round-off.
                            double dSum = adUtilities[col2] / 2.0 + dEpsilon;   // The inclusion of epsilon here (and not below) is intentional
                            adUtilities[col2] = adUtilities[col2] / 2.0 - dEpsilon;

                            int iFirstColumn = lstFirstColumnInGroup[col2];
                            for (int i = iFirstColumn; i < iFirstColumn + Math.Abs(col1); i++)
                                adUtilities[i] -= dSum;
                        }
                    }
                    else
                    {
                        // The int.MaxValue sentinel forbids negative values, clamping to 0.
                        if (col2 == int.MaxValue)   // Negative constraint
                        {
                            if (adUtilities[col1] < 0)
                            {
                                bChanged = true;
                                adUtilities[col1] = 0;
                            }
                        }
                        else if (col2 == int.MinValue)  // Positive constraint
                        {
                            if (adUtilities[col1] > 0)
                            {
                                bChanged = true;
                                adUtilities[col1] = 0;
                            }
                        }
                        else if (col2 < 0)
                        {
                            if (adUtilities[col1] < 0)
                            {
                                bChanged = true;

                                double dSum = adUtilities[col1] / 2.0 - dEpsilon;
                                adUtilities[col1] = adUtilities[col1] / 2.0 + dEpsilon;

                                int iFirstColumn = lstFirstColumnInGroup[col1];
                                for (int i = iFirstColumn; i < iFirstColumn + Math.Abs(col2); i++)
                                    adUtilities[i] -= dSum;
                            }
                        }
                        else
                        {
                            // Ordering constraint col1 ≥ col2. Both move to their midpoint, split
                            // by ±epsilon. For example, 1 and 3 become 2.0001 and 1.9999.
                            if (adUtilities[col1] < adUtilities[col2])
                            {
                                bChanged = true;

                                double dCommon = (adUtilities[col1] + adUtilities[col2]) / 2.0;

                                adUtilities[col1] = dCommon + dEpsilon;
                                adUtilities[col2] = dCommon - dEpsilon;
                            }
                        }
                    }
                }

                // One constraint's fix may break another, so passes repeat until a clean pass.
                if (!bChanged)
                    break;
            }

            // Only true when all 10000 passes changed something.
            if (iN == 10000)
                throw new Exception("The constraints could not be satisfied.  Please try fewer constraints.");
        }

        /// <summary>
        /// Maps every column to the first column of its group. For example, groups {3,2} give
        /// 0,0,0,3,3.
        /// </summary>
        void ComputeFirstColumnInGroup()
        {
            int iCol = 0;
            foreach (var i in IData.VariableGroups)
            {
                for (int j = 0; j < i; j++)
                    lstFirstColumnInGroup.Add(iCol);
                iCol += i;
            }
        }

        /// <summary>
        /// Find the determinant of a matrix
        /// </summary>
        /// <param name="mtrxIn">The 2-dimensional source matrix</param>
        /// <returns>Returns the determinant</returns>
        double Determinant(double[,] mtrxIn)
        {
            // First clone the input matrix so it's unchanged
            double[,] mtrx = (double[,])mtrxIn.Clone();

            // Value returned from function
            int iN = mtrx.GetLength(0);
            double dDet = 1;

            // Is the mtrx NonSquare?
            if (mtrx.GetLength(0) != mtrx.GetLength(1))
                throw new Exception("Could not invert the matrix because the matrix is not square.");

            double a = 0;
            double b = 0;
            int i, j, k;
            // Gaussian elimination. Each row swap flips the sign; the determinant is the product
            // of the pivots.
            for (i = 0; i < iN - 1; i++)
            {
                if (mtrx[i, i] == 0)
                {
                    // The loop does not stop at the first nonzero row. A later one may swap again,
                    // with the sign flipped each time.
                    for (k = i + 1; k < iN; k++)
                    {
                        if (mtrx[k, i] != 0)
                        {
                            for (j = 0; j < iN; j++)
                            {
                                a = mtrx[i, j];
                                mtrx[i, j] = mtrx[k, j];
                                mtrx[k, j] = a;
                            }
                            dDet = -1 * dDet;
                        }
                    }
                }
                // No usable pivot in this column means the matrix is singular.
                if (mtrx[i, i] == 0)
                    return 0;

                for (k = i + 1; k < iN; k++)
                {
                    if (mtrx[k, i] != 0)
                    {
                        b = mtrx[k, i] / mtrx[i, i];
                        for (j = i; j < iN; j++)
                            mtrx[k, j] -= (b * mtrx[i, j]);
                    }
                }
            }
            for (i = 0; i < iN; i++)
                dDet = dDet * mtrx[i, i];

            return dDet;
        }

        /// <summary>
        /// Inverts a 2-dimensional matrix
        /// </summary>
        /// <param name="mtrxIn">The mxn 2-dimensional source matrix to be inverted</param>
        double[,] Inverse(double[,] mtrxIn)
        {
            // First clone the input matrix so it's unchanged
            double[,] mtrx = (double[,])mtrxIn.Clone();

            // Is the mtrx NonSquare?
            if (mtrx.GetLength(0) != mtrx.GetLength(1))
                throw new Exception("Could not invert the matrix because the matrix is not square.");

            int iN = mtrx.GetLength(0);

            // The indices
            int iLoop1 = 0, iLoop2 = 0, iInvertPass = 0;


            // Create an identity matrix
            double[,] iMtrx = new double[iN, iN];
            for (iLoop1 = 0; iLoop1 < iN; iLoop1++)
                iMtrx[iLoop1, iLoop1] = 1.0;


            // Temporary variables
            double dQuot = 0.0;
            double dRatio = 0.0;

            // Gauss-Jordan without pivoting. A zero diagonal throws even when a row swap would
            // have worked.
            for (iInvertPass = 0; iInvertPass < iN; iInvertPass++)
            {

                if ((dQuot = mtrx[iInvertPass, iInvertPass]) == 0.0)
                    throw new Exception("Could not invert the matrix because a value of zero was found in the diagonal.  There may not be variation in one or more independent variables.");

                for (iLoop2 = 0; iLoop2 < iN; iLoop2++)
                {
                    mtrx[iInvertPass, iLoop2] = mtrx[iInvertPass, iLoop2] / dQuot;
                    iMtrx[iInvertPass, iLoop2] = iMtrx[iInvertPass, iLoop2] / dQuot;
                }

                for (iLoop1 = 0; iLoop1 < iN; iLoop1++)
                {
                    if (iLoop1 != iInvertPass)
                    {
                        dRatio = mtrx[iLoop1, iInvertPass];

                        for (iLoop2 = 0; iLoop2 < iN; iLoop2++)
                        {
                            mtrx[iLoop1, iLoop2] = mtrx[iLoop1, iLoop2] - dRatio * mtrx[iInvertPass, iLoop2];
                            iMtrx[iLoop1, iLoop2] = iMtrx[iLoop1, iLoop2] - dRatio * iMtrx[iInvertPass, iLoop2];
                        }
                    }
                }
            }

            return iMtrx;
        }

        /// <summary>
        /// Multiplies a 2-dimensional matrix by another 2-dimensional matrix
        /// </summary>
        /// <param name="mtrxA">The mxn left-hand 2-dimensional matrix</param>
        /// <param name="mtrxB">The nxp right-hand 2-dimensional matrix</param>
        /// <returns>Returns the mxp 2-dimensional matrix</returns>
        double[,] Multiply(double[,] mtrxA, double[,] mtrxB)
        {
            // Are the dimensions compatible for matrix arithmetic?
            if (mtrxA.GetLength(1) != mtrxB.GetLength(0))
                throw new Exception("The dimensions of the matrices are not compatible");

            int i, j, k;

            // The number of rows and columns in the matrices
            int iRowMtrxA = mtrxA.GetLength(0);
            int iColMtrxB = mtrxB.GetLength(1);
            int iColMtrxA = mtrxA.GetLength(1);

            // The value that gets returned from this function.  It will be a mxp matrix.
            double[,] mtrxC = new double[iRowMtrxA, iColMtrxB];

            // A temporary variable used in the computations
            double dTemp = 0.0;

            for (i = 0; i < iRowMtrxA; i++)
            {
                for (j = 0; j < iColMtrxB; j++)
                {
                    dTemp = 0;
                    for (k = 0; k < iColMtrxA; k++)
                        dTemp += mtrxA[i, k] * mtrxB[k, j];

                    // mtrxC starts at zero, so += is plain assignment here.
                    mtrxC[i, j] += dTemp;
                }
            }

            return mtrxC;
        }

        /// <summary>
        /// Multiplies a 2-dimensional matrix by a 1-dimensional vector
        /// </summary>
        /// <param name="mtrxA">The mxn left-hand 2-dimensional matrix</param>
        /// <param name="mtrxB">The nx1 right-hand 1-dimensional vector</param>
        /// <returns>Returns the mx1 1-dimensional vector</returns>
        double[] Multiply(double[,] mtrxA, double[] mtrxB)
        {
            // Are the dimensions compatible for matrix arithmetic?
            if (mtrxA.GetLength(1) != mtrxB.Length)
                throw new Exception("The dimensions of the matrices are not compatible");

            int j, k;

            // The number of rows and columns in the matrices
            int iRowMtrxA = mtrxA.GetLength(0);
            int iColMtrxA = mtrxA.GetLength(1);

            // The value that gets returned from this function. It will be a mx1 vector
            double[] mtrxC = new double[iRowMtrxA];

            // A temporary variable used in the computations
            double dTemp = 0.0;

            for (j = 0; j < iRowMtrxA; j++)
            {
                dTemp = 0;
                for (k = 0; k < iColMtrxA; k++)
                    dTemp += mtrxA[j, k] * mtrxB[k];

                mtrxC[j] += dTemp;
            }

            return mtrxC;
        }
    }
}
