/*
 * Estimates per-respondent multinomial logit utilities by hierarchical Bayes, repeating three
 * draws each iteration: a Metropolis step on each respondent's betas, a draw of the population
 * covariance Lambda built from summed outer products of normal vectors, and a draw of the
 * population mean Theta, optionally regressed on respondent covariates. Estimate seeds the
 * generator and sizes every buffer through the Initialize methods, then loops. Each step reads
 * what the one before it wrote: ComputeBetas uses Lambda, its inverse and Theta; ComputeLambda
 * uses the new betas and the current Theta; the Theta draw uses adSumBetas and the new Lambda
 * inverse. After burn-in, saved draws of constrained betas go into IDraws, and the IHBUtilities
 * methods read them back once Estimate has run. Optional ALP, PRC and LOG outputs are written to
 * temporary files whose paths come back through ref parameters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BRASATEC.Analysis;
using BRASATEC.Analysis.HB;
using BRASATEC.Data;
using BRASATEC.MBC.Build;

namespace BRASATEC.MBC.HB
{
    internal class MBCHBEngineImpl : IHBUtilities
    {
        /// <summary>
        /// Single generator seeded in Estimate, wrapped by MultivariateNormals in InitializeMembers
        /// and used for the acceptance test in ComputeBetas, so every random number in a run
        /// follows from one seed.
        /// </summary>
        private MTRandomGenerator rand = new MTRandomGenerator();
        /// <summary>
        /// Data source assigned at the start of Estimate; every other method reads sizes, settings
        /// and respondents through it.
        /// </summary>
        private IHBDataProvider IData;
        private MultivariateNormals oMVNormals;

        /// <summary>
        /// Sum over all tasks of -ln(number of alternatives), the log-likelihood of uniform choice;
        /// the base for percent certainty.
        /// </summary>
        private double dTotalNullLogLikelihood;
        /// <summary>
        /// Total task count across respondents, the divisor that turns total log-likelihood into
        /// the per-task RLH.
        /// </summary>
        private int iTotalTasks;

        /// <summary>
        /// 1 when covariates are off, otherwise the number of covariate names; sizes Z, ZpZ and the
        /// rows of Theta.
        /// </summary>
        private int iNumCovariates;
        /// <summary>
        /// Length of the flattened Theta vector, NumVariables times iNumCovariates.
        /// </summary>
        private int iVariablesByCovariates;
        /// <summary>
        /// Maps each variable column to the first column of its group; filled on first use by
        /// Constrain and cleared per run in InitializeMembers.
        /// </summary>
        private List<int> lstFirstColumnInGroup = new List<int>();

        /// <summary>
        /// Sum over respondents of the log-likelihood of their current constrained betas, rebuilt
        /// by each ComputeBetas call.
        /// </summary>
        private double dTotalLogLikelihood;
        /// <summary>
        /// Slot for the next saved draw; it stays 0 through burn-in and rises after each saved
        /// iteration.
        /// </summary>
        private int iCurrentDraw;
        /// <summary>
        /// Scale on Lambda for the proposal covariance, tuned each iteration toward
        /// IData.TargetAcceptance.
        /// </summary>
        private double dJumpSize;
        /// <summary>
        /// Share of respondents whose proposal was accepted in the latest ComputeBetas call,
        /// between 0 and 1.
        /// </summary>
        private double dAcceptance;

        /// <summary>
        /// Prior scale matrix for Lambda, already multiplied by NumVariables +
        /// PriorDegreesOfFreedom; cloned in every ComputeLambda call and written to the PRC file.
        /// </summary>
        private double[,] m_mtrxPriorCovariance;
        /// <summary>
        /// Inverse of the diagonal prior covariance of the flattened Theta, which has variance 100
        /// per element.
        /// </summary>
        private double[,] m_aadPriorThetaVariancesInverse;
        /// <summary>
        /// Z'Theta for the respondent being processed in ComputeBetas, the mean that
        /// ComputeLogPriorBeta measures betas against.
        /// </summary>
        private double[] m_adZTheta;
        /// <summary>
        /// Z Z' summed over respondents once in InitializeBetas; with covariates off it holds only
        /// the respondent count in cell [0,0].
        /// </summary>
        private double[,] m_aadZpZ;
        /// <summary>
        /// Sum over respondents of the current unconstrained betas, produced by ComputeBetas and
        /// consumed by ComputeTheta.
        /// </summary>
        private double[] adSumBetas;
        /// <summary>
        /// Mean constrained beta per variable after the latest ComputeBetas call; graphed during
        /// the run and returned by GetMeanConstrainedBeta.
        /// </summary>
        private double[] m_adMeanConstrainedBetas;
        /// <summary>
        /// Population mean, one row per covariate and one column per variable; only row 0 is used
        /// when covariates are off.
        /// </summary>
        private double[,] m_aadTheta;
        /// <summary>
        /// Population covariance of the betas and its inverse; ComputeLambda draws the inverse
        /// first and derives Lambda from it.
        /// </summary>
        private double[,] m_aadLambda;
        private double[,] m_aadLambdaInverse;

        /// <summary>
        /// Writers for the optional ALP and LOG files; open only inside Estimate and closed and
        /// cleared in its finally block.
        /// </summary>
        private StreamWriter filAlp;
        private StreamWriter filLog;

        /// <summary>
        /// Current values and exponentially smoothed averages of the fit statistics shown in
        /// progress and written to the log.
        /// </summary>
        struct ReportingHelpers
        {
            public double dPercentCertainty;
            public double dAvgPercentCertainty;
            public double dTotalRLH;
            public double dAvgTotalRLH;
            public double dAvgVariance;
            public double dAvgAvgVariance;
            public double dParameterRMS;
            public double dAvgParameterRMS;
        }
        ReportingHelpers m_oReportingHelpers;

        /// <summary>
        /// Per-respondent store of covariates, current unconstrained betas and their
        /// log-likelihood, read or written by every computation step.
        /// </summary>
        ICurrentBetas ICurBetas;
        /// <summary>
        /// Saved draws, holding an average task likelihood and constrained betas per respondent and
        /// draw slot; read back through GetDraw.
        /// </summary>
        ICumulativeDraws IDraws;

        /// <summary>
        /// Scratch buffers for ComputeBetas, allocated once in InitializeMembers and reused for
        /// every respondent; aadCovariances holds the proposal factor.
        /// </summary>
        struct ComputeBetasHelpers
        {
            public double[,] aadCovariances;
            public double[] adBetas;
            public double[] adNewBetas;
            public double[] adBetaDeltas;
            public double[] adConstrainedBetas;
            public double[] adConstrainedNewBetas;
            public double[] adSumBeta;
            public double[] adSumBeta2;
            public double[] adZ;
        };
        ComputeBetasHelpers m_fncComputeBetasHelpers;

        /// <summary>
        /// Holds X·beta for the task being scored; each MatrixMath.Multiply call replaces it.
        /// </summary>
        struct ComputeLogLikelihoodHelpers
        {
            public double[] adXBeta;
        };
        ComputeLogLikelihoodHelpers m_fncComputeLogLikelihoodHelpers;

        struct ComputeLogPriorBetaHelpers
        {
            public double[] adTemp;
        };
        ComputeLogPriorBetaHelpers m_fncComputeLogPriorBetaHelpers;

        /// <summary>
        /// Scratch storage for both Theta draws; within one call mtrxV is reassigned to its inverse
        /// and then to its factor, so its contents don't carry over between calls.
        /// </summary>
        struct ComputeThetaHelpers
        {
            public double[] adBetas;
            public double[] adZ;
            public double[,] mtrxV;
            public double[] adLambdaInvBeta;
            public double[] adZpLambdaInvBeta;
            public double[] adSumZpLambdaInvBStar;
            public double[] adU;
            public double[] adTheta;
        };
        ComputeThetaHelpers m_fncComputeThetaHelpers;

        /// <summary>
        /// Scratch storage for ComputeLambda; adTemp holds first each respondent's residual and
        /// later each normal draw.
        /// </summary>
        struct ComputeLambdaHelpers
        {
            public double[,] aadCovariances;
            public double[] adBetas;
            public double[] adTemp;
            public double[] adZ;
        };
        ComputeLambdaHelpers m_fncComputeLambdaHelpers;

        #region IHBEngine Calculation

        public EstimationResult Estimate(IHBDataProvider provider, IHBProgress progress, ref string strResults, ref string strAlpFile, ref string strPrcFile, ref string strLogFile)
        {
            // Output paths start empty, so the caller gets a path only for a file that was
            // actually created.
            strAlpFile = string.Empty;
            strPrcFile = string.Empty;
            strLogFile = string.Empty;
            IData = provider;
            bool bCancel = false;
            bool bError = false;

            try
            {
                if (progress != null)
                    progress.SetStatusMessage("Preparing for estimation...", 0.0);

                // A seed of 0 means take one from the clock: Ticks % 10000 + 1 gives 1 to 10000,
                // and the value is logged so the run can be repeated.
                int iSeed = provider.RandomSeed;
                if (iSeed == 0)
                    iSeed = Convert.ToInt32(DateTime.Now.Ticks % 10000) + 1;
                rand.Seed(iSeed);

                // With covariates off there is one implicit covariate, the constant 1, so Theta
                // has a single row.
                iNumCovariates = IData.UseCovariates ? IData.Covariates.Length : 1;
                iVariablesByCovariates = IData.NumVariables * iNumCovariates;

                // Order matters: InitializeMembers sizes buffers and clears the group map
                // Constrain needs, the prior and Theta buffers follow, and InitializeBetas relies
                // on all of them to score every respondent at zero utilities.
                InitializeMembers();
                InitializePriorCovarianceMatrix();
                InitializeTheta();
                InitializeBetas();

                // Starting proposal scale; the end of each iteration moves it up or down by 10%.
                dJumpSize = 0.1;

                // Example: 10000 burn-in + 1000 saved draws × skip 10 = 20000 iterations. Exactly
                // NumDrawsToSave multiples of SkipDraws fall after burn-in, so a full run fills
                // every draw slot.
                int iTotalIterations = provider.BurnInIterations + IData.NumDrawsToSave * IData.SkipDraws;

                if (progress != null)
                {
                    progress.Start();
                    progress.SetGraphXScale(provider.BurnInIterations, iTotalIterations);
                    progress.SetGraphLegendText("Parameter Estimates", "Iterations", (IData.Constraints != null && IData.Constraints.Length > 0) ? "Mean Constrained Beta" : "Mean Beta");
                    progress.SetVariableLabels(provider.VariableLabels.ToArray());
                }

                StringBuilder strSettings = new StringBuilder();
                StringBuilder strProgress = new StringBuilder();

                strSettings.AppendLine("Preliminary iterations               {0,8}", IData.BurnInIterations);
                strSettings.AppendLine("Draws used per respondent            {0,8}", IData.NumDrawsToSave);
                strSettings.AppendLine("Skip factor for draws used           {0,8}", IData.SkipDraws);
                strSettings.AppendLine("Total iterations                     {0,8}", iTotalIterations);
                strSettings.AppendLine("Number of respondents                {0,8}", IData.NumRespondents);
                strSettings.AppendLine("Parameters per respondent            {0,8}", IData.NumVariables);

                if (IData.Constraints != null && IData.Constraints.Length > 0)
                    strSettings.AppendLine("Constraints in use                   {0,8}", IData.Constraints.Length);
                else
                    strSettings.AppendLine("No constraints in use");

                if (IData.UseCovariates)
                    strSettings.AppendLine("Number of covariates                 {0,8}", iNumCovariates);

                if (IData.ALP)
                {
                    // Path.GetTempFileName creates the file, and the writer then overwrites it.
                    strAlpFile = Path.GetTempFileName();
                    filAlp = new StreamWriter(strAlpFile, false, Encoding.UTF8);
                }

                // alpFile header info
                if (filAlp != null)
                {
                    // With covariates the header has two rows: each covariate name repeated once
                    // per variable, then the variable labels repeated once per covariate, matching
                    // the covariate-major order of the Theta values written per saved iteration.
                    if (iNumCovariates > 1)
                    {
                        string SEP = CultureInfo.InvariantCulture.TextInfo.ListSeparator;
                        filAlp.Write("Iteration");

                        for (int iCov = 0; iCov < iNumCovariates; iCov++)
                            for (int iVar = 0; iVar < IData.NumVariables; iVar++)
                                filAlp.Write("{0}{1}", SEP, IData.Covariates[iCov]);
                        filAlp.WriteLine();

                        for (int iCov = 0; iCov < iNumCovariates; iCov++)
                            foreach (string strLabel in IData.VariableLabels)
                                filAlp.Write("{0}{1}", SEP, strLabel);
                        filAlp.WriteLine();
                    }
                    else
                    {
                        string SEP = CultureInfo.InvariantCulture.TextInfo.ListSeparator;
                        filAlp.Write("Iteration");
                        foreach (string strLabel in IData.VariableLabels)
                            filAlp.Write("{0}{1}", SEP, strLabel);
                        filAlp.WriteLine();
                    }
                }

                // The PRC file holds the scaled prior matrix, one row per line, with values in
                // invariant culture.
                if (IData.PRC)
                {
                    strPrcFile = Path.GetTempFileName();
                    using (StreamWriter finPRC = new StreamWriter(strPrcFile, false, Encoding.UTF8))
                    {
                        string SEP = CultureInfo.InvariantCulture.TextInfo.ListSeparator;
                        for (int iRow = 0; iRow < m_mtrxPriorCovariance.GetLength(0); iRow++)
                        {
                            finPRC.Write(m_mtrxPriorCovariance[iRow, 0].ToString(CultureInfo.InvariantCulture));
                            for (int iCol = 1; iCol < m_mtrxPriorCovariance.GetLength(1); iCol++)
                                finPRC.Write("{0}{1}", SEP, m_mtrxPriorCovariance[iRow, iCol].ToString(CultureInfo.InvariantCulture));
                            finPRC.WriteLine();
                        }
                    }
                }

                if (IData.LOG)
                {
                    strLogFile = Path.GetTempFileName();
                    filLog = new StreamWriter(strLogFile, false, Encoding.UTF8);
                }

                if (filLog != null)
                {
                    filLog.WriteLine("MBC/HB Estimation ({0} {1})", DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString());
                    filLog.WriteLine("=====================================================");
                    filLog.WriteLine(strSettings.ToString());
                    filLog.WriteLine("Random seed                          {0,8}", iSeed);
                    filLog.WriteLine();
                    filLog.WriteLine();
                    filLog.WriteLine(" Iteration  Jump Size Acceptance Pct. Cert.        RLH    Avg Var  Param RMS");
                }

                // Smoothed copy of the mean constrained betas, used by graph modes other than
                // MeanConstrainedBeta.
                double[] adGraph = new double[IData.NumVariables];
                iCurrentDraw = 0;
                bool bPastBurnIn = false;
                bool bFirstIter = true;
                bool bFirstWUtility = true;
                DateTime tStart = DateTime.Now;

                int iIter;
                for (iIter = 1; iIter <= iTotalIterations; iIter++)
                {
                    // Once set it stays set; from the first iteration after burn-in, saved draws
                    // go into IDraws.
                    bPastBurnIn |= (iIter > provider.BurnInIterations);
                    // Also true during burn-in, where it drives only the progress text and ALP
                    // rows, not stored draws.
                    bool bSaveThisDraw = (iIter % IData.SkipDraws) == 0;

                    // ComputeBetas writes slot iCurrentDraw before the increment below, so the
                    // first saved draw lands in slot 0. Example: burn-in 10, skip 5 puts
                    // iterations 15 and 20 into slots 0 and 1.
                    ComputeBetas(bPastBurnIn && bSaveThisDraw);

                    // Lambda is drawn from the betas just updated and the Theta of the previous
                    // iteration; the Theta draw then uses the new Lambda inverse.
                    ComputeLambda();
                    if (IData.UseCovariates)
                        ComputeThetaWithCovariates();
                    else
                        ComputeTheta();

                    if (bPastBurnIn)
                    {
                        if (bSaveThisDraw)
                            iCurrentDraw++;
                    }

                    // Mean of Lambda's diagonal, the average population variance across variables.
                    m_oReportingHelpers.dAvgVariance = 0.0;
                    for (int m = 0; m < IData.NumVariables; m++)
                        m_oReportingHelpers.dAvgVariance += m_aadLambda[m, m];
                    m_oReportingHelpers.dAvgVariance /= IData.NumVariables;

                    // Both log-likelihoods are negative. Example with 10 tasks of 3 alternatives:
                    // null = -10 ln 3 ≈ -10.99, and a fit of -5.5 gives (-10.99 + 5.5) / -10.99 ≈
                    // 0.50.
                    m_oReportingHelpers.dPercentCertainty = (dTotalNullLogLikelihood - dTotalLogLikelihood) / dTotalNullLogLikelihood;
                    // Geometric mean likelihood per task: -5.5 over 10 tasks gives exp(-0.55) ≈
                    // 0.58, against 1/3 for random choice among 3 alternatives.
                    m_oReportingHelpers.dTotalRLH = Math.Exp(dTotalLogLikelihood / iTotalTasks);

                    // The first iteration seeds the averages; later ones keep 0.99 of the old
                    // average and add 0.01 of the new value.
                    if (bFirstIter)
                    {
                        bFirstIter = false;
                        m_oReportingHelpers.dAvgPercentCertainty = m_oReportingHelpers.dPercentCertainty;
                        m_oReportingHelpers.dAvgTotalRLH = m_oReportingHelpers.dTotalRLH;
                        m_oReportingHelpers.dAvgAvgVariance = m_oReportingHelpers.dAvgVariance;
                        m_oReportingHelpers.dAvgParameterRMS = m_oReportingHelpers.dParameterRMS;
                    }
                    else
                    {
                        m_oReportingHelpers.dAvgPercentCertainty = m_oReportingHelpers.dAvgPercentCertainty * 0.99 + m_oReportingHelpers.dPercentCertainty * 0.01;
                        m_oReportingHelpers.dAvgTotalRLH = m_oReportingHelpers.dAvgTotalRLH * 0.99 + m_oReportingHelpers.dTotalRLH * 0.01;
                        m_oReportingHelpers.dAvgAvgVariance = m_oReportingHelpers.dAvgAvgVariance * 0.99 + m_oReportingHelpers.dAvgVariance * 0.01;
                        m_oReportingHelpers.dAvgParameterRMS = m_oReportingHelpers.dAvgParameterRMS * 0.99 + m_oReportingHelpers.dParameterRMS * 0.01;
                    }

                    if (progress != null)
                    {
                        // Progress text is rebuilt only on saved iterations, and the last build
                        // becomes strResults, so strResults stays empty when no progress object is
                        // given.
                        if (bSaveThisDraw)
                        {
                            strProgress = new StringBuilder(strSettings.ToString());
                            strProgress.AppendLine();
                            strProgress.AppendLine("Iteration                            {0,8}", iIter);
                            strProgress.AppendLine("                      Current         Average");
                            strProgress.AppendLine("Pct. Cert.           {0,8:F3}        {1,8:F3}", m_oReportingHelpers.dPercentCertainty, m_oReportingHelpers.dAvgPercentCertainty);
                            strProgress.AppendLine("RLH                  {0,8:F3}        {1,8:F3}", m_oReportingHelpers.dTotalRLH, m_oReportingHelpers.dAvgTotalRLH);
                            strProgress.AppendLine("Avg Variance         {0,8:F3}        {1,8:F3}", m_oReportingHelpers.dAvgVariance, m_oReportingHelpers.dAvgAvgVariance);
                            strProgress.AppendLine("Parameter RMS        {0,8:F3}        {1,8:F3}", m_oReportingHelpers.dParameterRMS, m_oReportingHelpers.dAvgParameterRMS);

                            if (iIter > 1)
                            {
                                TimeSpan ts = (DateTime.Now - tStart);
                                // Speed is averaged since the start: 2000 iterations in 40 s gives
                                // 50 per second, and 18000 still to run gives 360 s remaining.
                                double IPS = iIter / ts.TotalSeconds;
                                double RemainingSeconds = (iTotalIterations - iIter) / IPS;
                                strProgress.AppendLine();
                                strProgress.AppendLine("Iterations/Sec                       {0,8:F2}", IPS);
                                strProgress.AppendLine("Time Elapsed              {0,19:g}", ts.ToHourlyTimeString());
                                strProgress.AppendLine("Time Remaining            {0,19:g}", TimeSpan.FromSeconds(RemainingSeconds).ToHourlyTimeString());
                            }
                            progress.SetGraphStatistics(strProgress.ToString());
                        }

                        if ((iIter % IData.SkipGraph) == 0)
                        {
                            if (IData.GraphData == GraphData.MeanConstrainedBeta)
                                progress.SetGraphUtilities(iIter, m_adMeanConstrainedBetas, m_adMeanConstrainedBetas);
                            else
                            {
                                // In this mode the graph shows smoothed means: the first graphed
                                // point copies the current means, and later points blend in 1% of
                                // the new means.
                                if (bFirstWUtility)
                                {
                                    bFirstWUtility = false;
                                    m_adMeanConstrainedBetas.CopyTo(adGraph, 0);
                                }
                                else
                                {
                                    for (int iParam = 0; iParam < IData.NumVariables; iParam++)
                                        adGraph[iParam] = adGraph[iParam] * 0.99 + m_adMeanConstrainedBetas[iParam] * 0.01;
                                }
                                progress.SetGraphUtilities(iIter, adGraph, adGraph);
                            }
                        }

                        progress.SetStatusMessage(string.Format("Iteration {0} of {1}", iIter, iTotalIterations), iIter / (double)iTotalIterations);
                        // Cancel breaks out at once, leaving iIter at the iteration that was
                        // running.
                        if (progress.CheckForCancel())
                        {
                            bCancel = true;
                            break;
                        }
                    }

                    // One ALP row per saved iteration, burn-in included: the iteration number,
                    // then Theta flattened covariate by covariate.
                    if (bSaveThisDraw && filAlp != null)
                    {
                        filAlp.Write(iIter);
                        for (int iCovariate = 0; iCovariate < iNumCovariates; iCovariate++)
                        {
                            for (int iVariable = 0; iVariable < IData.NumVariables; iVariable++)
                                filAlp.Write("{0}{1}", CultureInfo.InvariantCulture.TextInfo.ListSeparator, m_aadTheta[iCovariate, iVariable].ToString(CultureInfo.InvariantCulture));
                        }
                        filAlp.WriteLine();
                    }

                    if (filLog != null && (iIter > 0 && iIter % provider.SkipPrinting == 0))
                        filLog.WriteLine("{0,10} {1,10:F3} {2,10:F3} {3,10:F3} {4,10:F3} {5,10:F3} {6,10:F3}",
                            iIter, dJumpSize, dAcceptance, m_oReportingHelpers.dPercentCertainty,
                            m_oReportingHelpers.dTotalRLH, m_oReportingHelpers.dAvgVariance, m_oReportingHelpers.dParameterRMS);

                    // Acceptance above target widens proposals by 10%, below target narrows them
                    // by 10%, and an exact match leaves them alone. Example: 0.1 becomes 0.11 or
                    // 0.09.
                    if (dAcceptance > IData.TargetAcceptance)
                        dJumpSize *= (1.0 + 0.1);

                    if (dAcceptance < IData.TargetAcceptance)
                        dJumpSize *= (1.0 - 0.1);

                    if (dJumpSize < 0)
                        dJumpSize = 0.01;
                }

                // A full run leaves iIter at iTotalIterations + 1, so one is subtracted; after a
                // cancel, iIter already equals the number of iterations run.
                if (iIter > 0 && filLog != null)
                {
                    filLog.WriteLine();
                    TimeSpan ts = DateTime.Now - tStart;
                    // Runs over one hour report whole hours and minutes; shorter runs report
                    // minutes and seconds.
                    if (ts.TotalHours > 1)
                        filLog.WriteLine("This session did {0} iterations in {1} hours, {2} minutes.", iIter - (bCancel ? 0 : 1), Math.Floor(ts.TotalHours), ts.Minutes);
                    else
                        filLog.WriteLine("This session did {0} iterations in {1} minutes, {2} seconds.", iIter - (bCancel ? 0 : 1), ts.Minutes, ts.Seconds);
                }

                if (progress != null)
                {
                    progress.SetStatusMessage("Finished", 1.0);
                    progress.Finished(bCancel ? EstimationResult.Canceled : EstimationResult.Completed);
                }

                // A canceled run leaves strResults as the caller passed it.
                if (!bCancel)
                    strResults = strProgress.ToString();
            }
            catch (Exception e)
            {
                // Any exception, such as unmet constraints or a variable-count mismatch, ends the
                // run as Error with its message in strResults; temporary file paths already
                // assigned are still returned.
                strResults = "Error: " + e.Message;
                bError = true;
                if (progress != null)
                {
                    progress.SetStatusMessage(strResults, 0.0);
                    progress.Finished(EstimationResult.Error);
                }
            }
            finally
            {
                // Runs on success, cancel and error, so neither writer stays open after Estimate
                // returns.
                if (filAlp != null)
                    filAlp.Close();
                if (filLog != null)
                    filLog.Close();
                filAlp = null;
                filLog = null;
            }

            // Error takes precedence over Canceled.
            return bError ? EstimationResult.Error : (bCancel ? EstimationResult.Canceled : EstimationResult.Completed);
        }

        /// <summary>
        /// Allocates every per-run buffer from the provider's sizes and empties the group map so
        /// that Constrain rebuilds it for this run; iNumCovariates must already be set.
        /// </summary>
        private void InitializeMembers()
        {
            ICurBetas = CurrentBetas.Create(IData.NumRespondents, IData.UseCovariates ? IData.Covariates.Length : 1, IData.NumVariables);
            IDraws = CumulativeDraws.Create(IData.NumRespondents, IData.NumDrawsToSave, IData.NumVariables);
            oMVNormals = new MultivariateNormals(rand);
            lstFirstColumnInGroup.Clear();
            m_aadLambda = new double[IData.NumVariables, IData.NumVariables];
            m_aadLambdaInverse = new double[IData.NumVariables, IData.NumVariables];
            adSumBetas = new double[IData.NumVariables];
            m_adMeanConstrainedBetas = new double[IData.NumVariables];

            m_fncComputeBetasHelpers.aadCovariances = new double[IData.NumVariables, IData.NumVariables];
            m_fncComputeBetasHelpers.adZ = new double[iNumCovariates];
            m_fncComputeBetasHelpers.adBetas = new double[IData.NumVariables];
            m_fncComputeBetasHelpers.adNewBetas = new double[IData.NumVariables];
            m_fncComputeBetasHelpers.adBetaDeltas = new double[IData.NumVariables];
            m_fncComputeBetasHelpers.adConstrainedBetas = new double[IData.NumVariables];
            m_fncComputeBetasHelpers.adConstrainedNewBetas = new double[IData.NumVariables];
            m_fncComputeBetasHelpers.adSumBeta = new double[IData.NumVariables];
            m_fncComputeBetasHelpers.adSumBeta2 = new double[IData.NumVariables];

            m_fncComputeLogPriorBetaHelpers.adTemp = new double[IData.NumVariables];

            m_fncComputeLambdaHelpers.aadCovariances = new double[IData.NumVariables, IData.NumVariables];
            m_fncComputeLambdaHelpers.adBetas = new double[IData.NumVariables];
            m_fncComputeLambdaHelpers.adTemp = new double[IData.NumVariables];
        }

        /// <summary>
        /// Builds the prior scale for Lambda group by group. A group of k &gt; 1 columns gets 2 ×
        /// PriorVariance on its diagonal and PriorVariance off it; a group of size 1 or less gets
        /// PriorVariance in one diagonal cell; cells between groups stay 0. Example: groups [3,1],
        /// PriorVariance 1, 4 variables and 5 degrees of freedom give a 3×3 block of 18 on the
        /// diagonal and 9 off it, then 9 for the last variable.
        /// </summary>
        private void InitializePriorCovarianceMatrix()
        {
            m_mtrxPriorCovariance = new double[IData.NumVariables, IData.NumVariables];

            int[] adGroups = IData.VariableGroups;
            int iCnt = 0;
            for (int iGroup = 0; iGroup < adGroups.Length; iGroup++)
            {
                if (adGroups[iGroup] > 1)
                {
                    for (int iVar1 = 0; iVar1 < adGroups[iGroup]; iVar1++)
                    {
                        for (int iVar2 = iVar1; iVar2 < adGroups[iGroup]; iVar2++)
                        {
                            if (iVar1 == iVar2)
                                m_mtrxPriorCovariance[iCnt + iVar1, iCnt + iVar2] = IData.PriorVariance * 2.0;
                            else
                            {
                                m_mtrxPriorCovariance[iCnt + iVar1, iCnt + iVar2] = IData.PriorVariance;
                                m_mtrxPriorCovariance[iCnt + iVar2, iCnt + iVar1] = m_mtrxPriorCovariance[iCnt + iVar1, iCnt + iVar2];
                            }
                        }
                    }
                    iCnt += adGroups[iGroup];
                }
                else
                {
                    m_mtrxPriorCovariance[iCnt, iCnt] = IData.PriorVariance;
                    iCnt++;
                }
            }

            // Scaling happens after every group is placed, so the PRC file and ComputeLambda both
            // see the scaled values.
            for (int iVar1 = 0; iVar1 < IData.NumVariables; iVar1++)
                for (int iVar2 = 0; iVar2 < IData.NumVariables; iVar2++)
                    m_mtrxPriorCovariance[iVar1, iVar2] *= (IData.NumVariables + IData.PriorDegreesOfFreedom);
        }

        /// <summary>
        /// Gives the flattened Theta a diagonal prior with variance 100 per element, stores its
        /// inverse, sizes Theta and ZpZ, and allocates the covariate buffers used by both Theta
        /// draws and by ComputeLambda.
        /// </summary>
        private void InitializeTheta()
        {
            double[,] mtrxThetaCovariance = new double[iVariablesByCovariates, iVariablesByCovariates];
            for (int i = 0; i < iVariablesByCovariates; i++)
                mtrxThetaCovariance[i, i] = 100;

            m_aadPriorThetaVariancesInverse = MatrixMath.Inverse(mtrxThetaCovariance);
            m_aadZpZ = new double[iNumCovariates, iNumCovariates];
            m_adZTheta = new double[IData.NumVariables];
            m_aadTheta = new double[iNumCovariates, IData.NumVariables];

            m_fncComputeThetaHelpers.adBetas = new double[IData.NumVariables];
            m_fncComputeThetaHelpers.adZ = new double[iNumCovariates];
            m_fncComputeThetaHelpers.mtrxV = new double[IData.NumVariables * iNumCovariates, IData.NumVariables * iNumCovariates];
            m_fncComputeThetaHelpers.adSumZpLambdaInvBStar = new double[IData.NumVariables * iNumCovariates];
            m_fncComputeThetaHelpers.adLambdaInvBeta = new double[IData.NumVariables];
            m_fncComputeThetaHelpers.adU = new double[IData.NumVariables * iNumCovariates];
            m_fncComputeThetaHelpers.adTheta = new double[IData.NumVariables * iNumCovariates];
            m_fncComputeLambdaHelpers.adZ = new double[iNumCovariates];
        }

        /// <summary>
        /// Starts every respondent at constrained zero utilities with Lambda as the identity, and
        /// in one pass over respondents accumulates ZpZ, the task count and the null
        /// log-likelihood.
        /// </summary>
        private void InitializeBetas()
        {
            m_aadLambda.InitializeZero();
            for (int i = 0; i < IData.NumVariables; i++)
                m_aadLambda[i, i] = 1.0;

            m_aadZpZ.InitializeZero();

            double[] adZ = null;

            double[] adZeroBetas = new double[IData.NumVariables];
            Constrain(adZeroBetas, ref adZeroBetas);

            dTotalNullLogLikelihood = 0.0;
            iTotalTasks = 0;
            for (int i = 0; i < IData.NumRespondents; i++)
            {
                BuildRespondent resp = IData.GetRespondent(i);
                // Any respondent when covariates are off, or a respondent without demographics,
                // gets Z = [1] and adds 1 to ZpZ[0,0].
                if (!IData.UseCovariates || resp.Demographics == null || resp.Demographics.Length == 0)
                {
                    adZ = new double[] { 1 };
                    m_aadZpZ[0, 0] += 1;
                }
                else
                {
                    adZ = resp.Demographics;
                    // compute ZpZ
                    for (int i1 = 0; i1 < iNumCovariates; i1++)
                        for (int i2 = 0; i2 < iNumCovariates; i2++)
                            m_aadZpZ[i1, i2] += adZ[i1] * adZ[i2];
                }

                iTotalTasks += resp.Tasks.Length;
                double dLogLikelihood = 0.0;

                for (int j = 0; j < resp.Tasks.Length; j++)
                {
                    // Every task's X must have NumVariables columns; a mismatch aborts the run,
                    // which Estimate reports as Error.
                    if (IData.NumVariables != resp.Tasks[j].X.GetLength(1))
                        throw new Exception(string.Format("For respondent {0}, the data file has a different number of variables ({1}) than the project specifies ({2}).", resp.ID, resp.Tasks[j].X.GetLength(1), IData.NumVariables));
                    dLogLikelihood += ComputeLogLikelihood(resp.Tasks[j].X, resp.Tasks[j].Y, adZeroBetas);
                    // Each task adds -ln(rows of X), the log-likelihood of uniform choice among
                    // its alternatives; 3 alternatives add about -1.099.
                    dTotalNullLogLikelihood -= Math.Log(resp.Tasks[j].X.GetLength(0));
                }

                // Each respondent starts from the same constrained zero vector and its
                // log-likelihood; ComputeBetas perturbs it from the first iteration.
                ICurBetas.Set(i, dLogLikelihood, adZ, adZeroBetas);
            }
        }
        #endregion

        #region Computations
        /// <summary>
        /// Runs one random-walk Metropolis step per respondent. It proposes betas from a normal
        /// around the current betas with covariance dJumpSize × Lambda, scores both the current and
        /// proposed betas as the logit likelihood of their constrained versions plus a normal prior
        /// around Z'Theta, and accepts when a draw from rand.NextDouble(1.0) does not exceed the
        /// posterior ratio. It also rebuilds the totals read by Estimate and ComputeTheta, and when
        /// asked, writes the current draw to IDraws.
        /// </summary>
        private void ComputeBetas(bool bSaveThisDraw)
        {
            dTotalLogLikelihood = 0.0;
            dAcceptance = 0.0;
            m_oReportingHelpers.dParameterRMS = 0.0;

            // The proposal covariance is Lambda scaled by dJumpSize; its factor from
            // MatrixMath.Cholesky is computed once per call and shared by all respondents.
            for (int row = 0; row < IData.NumVariables; row++)
                for (int col = 0; col < IData.NumVariables; col++)
                    m_fncComputeBetasHelpers.aadCovariances[row, col] = dJumpSize * m_aadLambda[row, col];

            // cholesky decomp
            m_fncComputeBetasHelpers.aadCovariances = MatrixMath.Cholesky(m_fncComputeBetasHelpers.aadCovariances);

            adSumBetas.InitializeZero();
            m_adMeanConstrainedBetas.InitializeZero();

            for (int iRespondent = 0; iRespondent < IData.NumRespondents; iRespondent++)
            {
                BuildRespondent resp = IData.GetRespondent(iRespondent);
                double dLogLikelihood = 0.0;


                /////////////////////////////////////////////////////////
                // Get the current betas and logLikelihood

                ICurBetas.Get(iRespondent, ref dLogLikelihood, ref m_fncComputeBetasHelpers.adZ, ref m_fncComputeBetasHelpers.adBetas);
                /////////////////////////////////////////////////////////

                m_adZTheta.InitializeZero();
                // Prior mean for this respondent, m_adZTheta[v] = Σ over c of z[c]·Theta[c,v]; it
                // has to be current before either ComputeLogPriorBeta call below.
                for (int iCovariate = 0; iCovariate < iNumCovariates; iCovariate++)
                    for (int iVariable = 0; iVariable < IData.NumVariables; iVariable++)
                        m_adZTheta[iVariable] += m_fncComputeBetasHelpers.adZ[iCovariate] * m_aadTheta[iCovariate, iVariable];

                /////////////////////////////////////////////////////////
                // Draw new betas

                oMVNormals.DrawNormalVector(ref m_fncComputeBetasHelpers.adBetaDeltas, m_fncComputeBetasHelpers.aadCovariances);
                for (int j = 0; j < IData.NumVariables; j++)
                    m_fncComputeBetasHelpers.adNewBetas[j] = m_fncComputeBetasHelpers.adBetas[j] + m_fncComputeBetasHelpers.adBetaDeltas[j];

                // The likelihood uses the constrained betas, while the prior and the stored state
                // use the unconstrained ones.
                Constrain(m_fncComputeBetasHelpers.adBetas, ref m_fncComputeBetasHelpers.adConstrainedBetas);
                Constrain(m_fncComputeBetasHelpers.adNewBetas, ref m_fncComputeBetasHelpers.adConstrainedNewBetas);
                /////////////////////////////////////////////////////////
                // Compute new logLikelihood

                double dNewLogLikelihood = 0.0;
                foreach (BuildRespondent.Task t in resp.Tasks)
                    dNewLogLikelihood += ComputeLogLikelihood(t.X, t.Y, m_fncComputeBetasHelpers.adConstrainedNewBetas);
                /////////////////////////////////////////////////////////

                /////////////////////////////////////////////////////////
                // Compute priors for both new and old betas

                double dPriorBeta = ComputeLogPriorBeta(m_fncComputeBetasHelpers.adBetas);
                double dNewPriorBeta = ComputeLogPriorBeta(m_fncComputeBetasHelpers.adNewBetas);
                /////////////////////////////////////////////////////////

                double dTotalTaskLogLikelihood = dLogLikelihood;
                // Metropolis ratio taken from log space: exp((new LL + new prior) - (old LL + old
                // prior)). Example: a new total of -10.2 against an old one of -10.0 gives
                // exp(-0.2) ≈ 0.82, so random draws up to 0.82 accept it; any improvement gives a
                // ratio of at least 1.
                double dP = Math.Exp(dNewLogLikelihood + dNewPriorBeta - (dLogLikelihood + dPriorBeta));

                if (rand.NextDouble(1.0) <= dP)
                {
                    // Only an accepted proposal is written back with its log-likelihood, so the
                    // next iteration starts from it without rescoring.
                    dTotalTaskLogLikelihood = dNewLogLikelihood;
                    dAcceptance++;
                    m_fncComputeBetasHelpers.adNewBetas.CopyTo(m_fncComputeBetasHelpers.adBetas, 0);
                    m_fncComputeBetasHelpers.adConstrainedNewBetas.CopyTo(m_fncComputeBetasHelpers.adConstrainedBetas, 0);

                    ICurBetas.Set(iRespondent, dNewLogLikelihood, m_fncComputeBetasHelpers.adZ, m_fncComputeBetasHelpers.adBetas);
                }

                // Whether accepted or not, the respondent's current log-likelihood enters the
                // total used for RLH and percent certainty.
                dTotalLogLikelihood += dTotalTaskLogLikelihood;

                // Sums over the respondent's betas after this step: unconstrained for ComputeTheta
                // and the RMS, constrained for the reported means.
                for (int i = 0; i < IData.NumVariables; i++)
                {
                    adSumBetas[i] += m_fncComputeBetasHelpers.adBetas[i];
                    m_adMeanConstrainedBetas[i] += m_fncComputeBetasHelpers.adConstrainedBetas[i];
                    m_oReportingHelpers.dParameterRMS += m_fncComputeBetasHelpers.adBetas[i] * m_fncComputeBetasHelpers.adBetas[i];
                }

                /////////////////////////////////////////////////////////
                // If this is a draw that's saved, save the average log-likelihood, and the constrained betas

                if (bSaveThisDraw)
                {
                    // The stored RLH is the geometric mean task likelihood, exp(LL / tasks); a
                    // respondent with no tasks stores 0.
                    double dAvgTaskLLH = 0.0;
                    if (resp.Tasks.Length > 0)
                        dAvgTaskLLH = Math.Exp(dTotalTaskLogLikelihood / resp.Tasks.Length);
                    IDraws.Set(iRespondent, iCurrentDraw, dAvgTaskLLH, m_fncComputeBetasHelpers.adConstrainedBetas);
                }
                /////////////////////////////////////////////////////////
            }

            // With zero respondents the sums stay 0 and no division happens.
            if (IData.NumRespondents > 0)
            {
                for (int iParam = 0; iParam < IData.NumVariables; iParam++)
                    m_adMeanConstrainedBetas[iParam] /= IData.NumRespondents;

                // RMS = sqrt(Σ beta² / (respondents × variables)). Example: two respondents with
                // betas (3,0) and (0,4) give sqrt(25 / 4) = 2.5.
                m_oReportingHelpers.dParameterRMS /= IData.NumRespondents;
                m_oReportingHelpers.dParameterRMS /= IData.NumVariables;

                // A zero sum skips Math.Sqrt and leaves 0.
                if (m_oReportingHelpers.dParameterRMS > 0.0)
                    m_oReportingHelpers.dParameterRMS = Math.Sqrt(m_oReportingHelpers.dParameterRMS);

                dAcceptance /= IData.NumRespondents;
            }
        }

        /// <summary>
        /// Scores one task as a logit choice over the rows (alternatives) of X: log(Π exp(xβ_i)^y_i
        /// / Σ exp(xβ_i)), with Y weighting each row. Example: X·β = [2,1,0] and Y = [1,0,0] shift
        /// to [0,-1,-2], giving log(1 / (1 + 0.368 + 0.135)) ≈ -0.408.
        /// </summary>
        private double ComputeLogLikelihood(double[,] aadX, double[] adY, double[] adBetas)
        {
            int iTasks = aadX.GetLength(0);

            /////////////////////////////////////////////////////////////
            // Compute the log-likelihood
            /////////////////////////////////////////////////////////////
            m_fncComputeLogLikelihoodHelpers.adXBeta = MatrixMath.Multiply(aadX, adBetas);
            // Subtracting the largest utility keeps Math.Exp from overflowing; the shift cancels
            // between numerator and denominator when Y sums to 1.
            double dMax = m_fncComputeLogLikelihoodHelpers.adXBeta.Max();
            for (int i = 0; i < iTasks; i++)
                m_fncComputeLogLikelihoodHelpers.adXBeta[i] -= dMax;

            double dDist = 0.0;
            double dProd = 1.0;
            for (int iTask = 0; iTask < iTasks; iTask++)
            {
                dProd *= Math.Pow(Math.Exp(m_fncComputeLogLikelihoodHelpers.adXBeta[iTask]), adY[iTask]);
                dDist += Math.Exp(m_fncComputeLogLikelihoodHelpers.adXBeta[iTask]);
            }

            return Math.Log(dProd / dDist);
        }

        /// <summary>
        /// Returns -½ (β - Z'Theta)' Λ⁻¹ (β - Z'Theta), the log of a normal density without its
        /// constant term, which cancels in the acceptance ratio. It reads m_adZTheta, which
        /// ComputeBetas sets for the current respondent. Example: a residual of (1,2) with Λ⁻¹ =
        /// identity gives -2.5.
        /// </summary>
        private double ComputeLogPriorBeta(double[] adBetas)
        {
            /////////////////////////////////////////////////////////////
            // Compute:  (''B' - Z' * Theta) * v' * Inv(Lambda) * v * (B - Theta' * Z)
            /////////////////////////////////////////////////////////////
            for (int i = 0; i < IData.NumVariables; i++)
                m_fncComputeLogPriorBetaHelpers.adTemp[i] = adBetas[i] - m_adZTheta[i];

            double dPrior = 0.0;
            double dTemp = 0.0;
            for (int iRow = 0; iRow < IData.NumVariables; iRow++)
            {
                dTemp = m_fncComputeLogPriorBetaHelpers.adTemp[iRow];
                for (int iCol = 0; iCol < IData.NumVariables; iCol++)
                    dPrior += dTemp * m_fncComputeLogPriorBetaHelpers.adTemp[iCol] * m_aadLambdaInverse[iRow, iCol];
            }

            return dPrior * -0.5;
        }

        /// <summary>
        /// Draws the population mean when covariates are off, using V = inverse(N·Λ⁻¹ + prior
        /// precision) and mean = V·Λ⁻¹·Σβ, with mtrxV replaced by its factor before the draw. For
        /// large N the mean tends to the average beta and V shrinks.
        /// </summary>
        private void ComputeTheta()
        {
            /////////////////////////////////////////////////////////////
            // Draw random multivariate normal with:
            //
            // Mean -> (LambdaInv * SumBeta * Inv(V))
            // Covariance -> Cholesky(V)
            //
            // where V = Inv(LambdaInv * NumRespondents + Inv(ZpZ x ThetaCovariance)
            /////////////////////////////////////////////////////////////		
            for (int row = 0; row < IData.NumVariables; row++)
                for (int col = 0; col < IData.NumVariables; col++)
                    m_fncComputeThetaHelpers.mtrxV[row, col] = m_aadLambdaInverse[row, col] * IData.NumRespondents + m_aadPriorThetaVariancesInverse[row, col];

            m_fncComputeThetaHelpers.mtrxV = MatrixMath.Inverse(m_fncComputeThetaHelpers.mtrxV);

            // adU = adSumBetainv(AadLambda) * v'
            m_fncComputeThetaHelpers.adLambdaInvBeta = MatrixMath.Multiply(m_aadLambdaInverse, adSumBetas);
            m_fncComputeThetaHelpers.adU = MatrixMath.Multiply(m_fncComputeThetaHelpers.mtrxV, m_fncComputeThetaHelpers.adLambdaInvBeta);

            // cholesky of v
            m_fncComputeThetaHelpers.mtrxV = MatrixMath.Cholesky(m_fncComputeThetaHelpers.mtrxV);

            oMVNormals.DrawNormalVector(ref m_fncComputeThetaHelpers.adTheta, m_fncComputeThetaHelpers.adU, m_fncComputeThetaHelpers.mtrxV);

            // Only row 0 of Theta is written; with covariates off it is the only row.
            for (int i = 0; i < IData.NumVariables; i++)
                m_aadTheta[0, i] = m_fncComputeThetaHelpers.adTheta[i];
        }

        /// <summary>
        /// Draws the flattened Theta, covariate-major with length iVariablesByCovariates, from a
        /// normal whose precision is ZpZ ⊗ Λ⁻¹ plus the prior precision and whose mean is V times
        /// the sum over respondents of z ⊗ Λ⁻¹β.
        /// </summary>
        private void ComputeThetaWithCovariates()
        {
            /////////////////////////////////////////////////////////////
            // V = Inv((ZpZ x Lp) + Inv(ZpZ x ThetaCombiVariance))
            // U = V x Z x Lp x SumBeta * Z

            m_fncComputeThetaHelpers.mtrxV = MatrixMath.Kronecker(m_aadZpZ, m_aadLambdaInverse);
            for (int row = 0; row < iVariablesByCovariates; row++)
                for (int col = 0; col < iVariablesByCovariates; col++)
                    m_fncComputeThetaHelpers.mtrxV[row, col] += m_aadPriorThetaVariancesInverse[row, col];

            m_fncComputeThetaHelpers.mtrxV = MatrixMath.Inverse(m_fncComputeThetaHelpers.mtrxV);

            m_fncComputeThetaHelpers.adSumZpLambdaInvBStar.InitializeZero();
            for (int i = 0; i < IData.NumRespondents; i++)
            {
                /////////////////////////////////////////////////////////
                // Get the current betas

                ICurBetas.Get(i, ref m_fncComputeThetaHelpers.adZ, ref m_fncComputeThetaHelpers.adBetas);
                /////////////////////////////////////////////////////////

                m_fncComputeThetaHelpers.adLambdaInvBeta = MatrixMath.Multiply(m_aadLambdaInverse, m_fncComputeThetaHelpers.adBetas);
                // With two covariates, the first NumVariables entries are Λ⁻¹β scaled by z[0] and
                // the next NumVariables by z[1], matching the unpacking below.
                m_fncComputeThetaHelpers.adZpLambdaInvBeta = MatrixMath.Kronecker(m_fncComputeThetaHelpers.adZ, m_fncComputeThetaHelpers.adLambdaInvBeta);

                for (int j = 0; j < iVariablesByCovariates; j++)
                    m_fncComputeThetaHelpers.adSumZpLambdaInvBStar[j] += m_fncComputeThetaHelpers.adZpLambdaInvBeta[j];
            }

            m_fncComputeThetaHelpers.adU = MatrixMath.Multiply(m_fncComputeThetaHelpers.mtrxV, m_fncComputeThetaHelpers.adSumZpLambdaInvBStar);

            m_fncComputeThetaHelpers.mtrxV = MatrixMath.Cholesky(m_fncComputeThetaHelpers.mtrxV);

            oMVNormals.DrawNormalVector(ref m_fncComputeThetaHelpers.adTheta, m_fncComputeThetaHelpers.adU, m_fncComputeThetaHelpers.mtrxV);

            // Unpacks in the same covariate-major order, so element c·NumVariables + v becomes
            // Theta[c, v].
            int iIdx = 0;
            for (int iCov = 0; iCov < iNumCovariates; iCov++)
                for (int iVar = 0; iVar < IData.NumVariables; iVar++)
                    m_aadTheta[iCov, iVar] = m_fncComputeThetaHelpers.adTheta[iIdx++];
        }

        /// <summary>
        /// Draws Λ⁻¹ as the sum of outer products of k normal vectors, where k = NumRespondents +
        /// NumVariables + PriorDegreesOfFreedom. The vectors are drawn with the factor of the
        /// inverse of the prior matrix plus the summed outer products of each respondent's residual
        /// β - Theta'z, and Lambda is the inverse of the sum. Example: 300 respondents, 10
        /// variables and 5 degrees of freedom draw 315 vectors.
        /// </summary>
        private void ComputeLambda()
        {
            /////////////////////////////////////////////////////////////
            // Draw random multivariate normal with:
            //
            // Mean -> 0
            // Covariance -> Cholesky(k * (Prior + ('B - Theta' * Z) * v' * (B - Theta' * Z))
            //
            // where k = NumRespondents + NumVariables + DegreesOfFreedom
            //       v = 0 vector with v[iResp] = 1
            /////////////////////////////////////////////////////////////

            m_fncComputeLambdaHelpers.aadCovariances = (double[,])m_mtrxPriorCovariance.Clone();

            double dTemp = 0.0;

            for (int i = 0; i < IData.NumRespondents; i++)
            {
                /////////////////////////////////////////////////////////
                // Get the current betas

                ICurBetas.Get(i, ref m_fncComputeLambdaHelpers.adZ, ref m_fncComputeLambdaHelpers.adTemp);
                /////////////////////////////////////////////////////////

                for (int j = 0; j < iNumCovariates; j++)
                {
                    // adTemp becomes the residual β - Σ over c of z[c]·Theta[c,·], using the Theta
                    // from the previous iteration.
                    dTemp = m_fncComputeLambdaHelpers.adZ[j];
                    for (int k = 0; k < IData.NumVariables; k++)
                    {
                        m_fncComputeLambdaHelpers.adTemp[k] -= dTemp * m_aadTheta[j, k];
                    }
                }

                // Adds this respondent's residual outer product; a wider spread of betas around
                // Theta enlarges this matrix and so tends to shrink the drawn Λ⁻¹.
                for (int j = 0; j < IData.NumVariables; j++)
                {
                    dTemp = m_fncComputeLambdaHelpers.adTemp[j];
                    for (int k = 0; k < IData.NumVariables; k++)
                    {
                        m_fncComputeLambdaHelpers.aadCovariances[j, k] += dTemp * m_fncComputeLambdaHelpers.adTemp[k];
                    }
                }
            }

            // inverse
            m_fncComputeLambdaHelpers.aadCovariances = MatrixMath.Inverse(m_fncComputeLambdaHelpers.aadCovariances);
            // cholesky
            m_fncComputeLambdaHelpers.aadCovariances = MatrixMath.Cholesky(m_fncComputeLambdaHelpers.aadCovariances);

            // Zero LambdaInverse
            m_aadLambdaInverse.InitializeZero();

            // The sum starts from a zeroed Λ⁻¹; iSoq is both the number of vectors drawn and the
            // degrees of freedom of the result.
            for (int i = 1, iSoq = IData.NumRespondents + IData.NumVariables + IData.PriorDegreesOfFreedom; i <= iSoq; i++)
            {
                oMVNormals.DrawNormalVector(ref m_fncComputeLambdaHelpers.adTemp, m_fncComputeLambdaHelpers.aadCovariances);

                for (int j = 0; j < IData.NumVariables; j++)
                {
                    dTemp = m_fncComputeLambdaHelpers.adTemp[j];
                    for (int k = 0; k < IData.NumVariables; k++)
                        m_aadLambdaInverse[j, k] += dTemp * m_fncComputeLambdaHelpers.adTemp[k];
                }
            }

            // Lambda feeds ComputeBetas and the reports in the next iteration, while Λ⁻¹ feeds the
            // Theta draw right after this call.
            m_aadLambda = MatrixMath.Inverse(m_aadLambdaInverse);
        }

        /// <summary>
        /// Copies the utilities, then sweeps all constraints repeatedly, repairing each violated
        /// one, until a full pass changes nothing; after 10000 passes that all changed something,
        /// it throws. Each constraint is [col1, col2]: a negative col1 or col2 marks an
        /// effects-coded group of |that value| columns, int.MaxValue or int.MinValue in col2 keeps
        /// col1 at or above or at or below zero, and any other pair requires col1 ≥ col2.
        /// </summary>
        private void Constrain(double[] adUtilities, ref double[] adConstrainedUtilities)
        {
            adUtilities.CopyTo(adConstrainedUtilities, 0);
            if (IData.Constraints == null || IData.Constraints.Length == 0)
                return;

            // The group map is built on first use; InitializeMembers clears it, which forces a
            // rebuild for each run's groups.
            if (lstFirstColumnInGroup.Count == 0)
                ComputeFirstColumnInGroup();

            // dEpsilon leaves a small gap after each repair, so a repaired pair doesn't end in a
            // tie.
            double dEpsilon = 0.0001;

            int cnt = 0;
            for (cnt = 0; cnt < 10000; cnt++)
            {
                bool bOK = false;
                for (int i = 0; i < IData.Constraints.Length; i++)
                {
                    int col1 = IData.Constraints[i][0];
                    int col2 = IData.Constraints[i][1];
                    if (col1 < 0)
                    {
                        // effects coding for an attribute with this many levels
                        if (adConstrainedUtilities[col2] > 0)
                        {
                            bOK = true;
                            // A positive col2 first halves to u/2 - ε, then the span of |col1|
                            // columns from col2's group start is shifted down by u/2 + ε, so col2
                            // ends at -2ε if it lies in that span. Example with ε ignored: [0.4,
                            // 0.2, -0.6] and col2 = 0 become about [0, 0, -0.8].
                            double AVG = adConstrainedUtilities[col2] / 2 + dEpsilon;
                            adConstrainedUtilities[col2] = adConstrainedUtilities[col2] / 2 - dEpsilon;
                            int start = lstFirstColumnInGroup[col2];
                            for (int j = start; j < start + Math.Abs(col1); j++)
                                adConstrainedUtilities[j] = adConstrainedUtilities[j] - AVG;
                        }
                    }
                    else if (col2 == int.MaxValue)
                    {
                        // col1 must be at least 0; a negative value is set to 0.
                        if (adConstrainedUtilities[col1] < 0)
                        {
                            bOK = true;
                            adConstrainedUtilities[col1] = 0;
                        }
                    }
                    else if (col2 == int.MinValue)
                    {
                        // col1 must be at most 0; a positive value is set to 0.
                        if (adConstrainedUtilities[col1] > 0)
                        {
                            bOK = true;
                            adConstrainedUtilities[col1] = 0;
                        }
                    }
                    else if (col2 < 0)
                    {
                        // effects coding
                        if (adConstrainedUtilities[col1] < 0)
                        {
                            bOK = true;
                            // Mirror of the col1 < 0 case: a negative col1 halves to u/2 + ε and
                            // the span from its group start is shifted up by |u|/2 + ε, so col1
                            // ends at 2ε if it lies in the span.
                            double AVG = adConstrainedUtilities[col1] / 2 - dEpsilon;
                            adConstrainedUtilities[col1] = adConstrainedUtilities[col1] / 2 + dEpsilon;
                            int start = lstFirstColumnInGroup[col1];
                            for (int j = start; j < start + Math.Abs(col2); j++)
                                adConstrainedUtilities[j] = adConstrainedUtilities[j] - AVG;
                        }
                    }
                    else
                    {
                        // not effects coding unless col1 refers to an attribute with more than 1 level
                        if (adConstrainedUtilities[col1] < adConstrainedUtilities[col2])
                        {
                            bOK = true;
                            // Ordering repair: both values move to their average, col1 ε above it
                            // and col2 ε below it, so 0.1 and 0.3 become 0.2001 and 0.1999.
                            double AVG = (adConstrainedUtilities[col1] + adConstrainedUtilities[col2]) / 2;
                            adConstrainedUtilities[col1] = AVG + dEpsilon;
                            adConstrainedUtilities[col2] = AVG - dEpsilon;
                        }
                    }
                }

                // bOK means some constraint changed a value on this pass, and one repair can break
                // a constraint already checked, so another pass follows.
                if (!bOK)
                    break;
            }

            // cnt reaches 10000 only when every pass changed something; Estimate reports the
            // exception as Error.
            if (cnt == 10000)
            {
                throw new Exception("The constraints could not be satisfied.  Please try fewer constraints.");
            }
        }

        /// <summary>
        /// Records, for each column, the index of the first column in its group; groups [3,1,2]
        /// give [0,0,0,3,4,4].
        /// </summary>
        private void ComputeFirstColumnInGroup()
        {
            int iCol = 0;
            foreach (int grp in IData.VariableGroups)
            {
                for (int i = 0; i < grp; i++)
                    lstFirstColumnInGroup.Add(iCol);
                iCol += grp;
            }
        }
        #endregion

        #region IHBUtilities
        /// <summary>
        /// Has no effect; the next Estimate rebuilds all per-run state through its Initialize
        /// methods.
        /// </summary>
        public void Reset() { }

        public int GetNumRespondents()
        {
            return IData.NumRespondents;
        }

        /// <summary>
        /// The configured count, which equals the number of slots a completed Estimate fills.
        /// </summary>
        public int GetNumDraws()
        {
            return IData.NumDrawsToSave;
        }

        /// <summary>
        /// Reads one saved draw from IDraws; iDraw runs from 0 to GetNumDraws() - 1, adUtils
        /// receives constrained betas and dRLH the geometric mean task likelihood.
        /// </summary>
        public void GetDraw(int iResp, int iDraw, ref double dRLH, ref double[] adUtils)
        {
            IDraws.Get(iResp, iDraw, ref dRLH, ref adUtils);
        }

        /// <summary>
        /// Returns the field's own array, which the next ComputeBetas call clears and refills.
        /// </summary>
        public double[] GetMeanConstrainedBeta()
        {
            return m_adMeanConstrainedBetas;
        }

        #endregion

    }
}
