/*
 * Fits individual-level choice utilities with a hierarchical Bayesian sampler. On every iteration,
 * Estimate calls ComputeBetas (one Metropolis step per respondent under a logit likelihood), then
 * ComputeLambda (a new draw of the cross-respondent covariance), then ComputeTheta or
 * ComputeThetaWithCovariates (a new draw of the population mean or covariate weights). The steps
 * share state through fields: ICurBetas holds each respondent's covariates, betas and
 * log-likelihood, while m_aadTheta, m_aadLambda and m_aadLambdaInverse carry the upper-level
 * parameters from step to step. Constrain applies the configured sign and order rules before
 * likelihoods are computed or draws are stored. Thinned post-burn-in draws go to IDraws and are
 * read back through the IHBUtilities methods at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BRASATEC.Analysis.LegacyHb;
using BRASATEC.Extensions.Core;
using BRASATEC.Shared.OperationResult;
using BRASATEC.Analysis.Mathematics.StatisticalDistributions;
using BRASATEC.Analysis.Mathematics.Statistics;

namespace BRASATEC.Analysis.Mbc.Hb
{
	/// <summary>
	/// All sampler state lives in instance fields that every Estimate call overwrites. IDraws is
	/// only created inside Estimate, so GetDraw depends on Estimate having run first.
	/// </summary>
	public class MbcHb : IHBUtilities
	{
		private readonly IHBDataProvider _dataProvider;

		public MbcHb(IHBDataProvider dataProvider)
		{
			_dataProvider = dataProvider;
		}

		/// <summary>
		/// Returns Success with an MbcHbResult, Canceled with no data when progress reports a
		/// cancel, or Failure with the exception message. progress may be null; then no status,
		/// graph or statistics text is produced, and Results comes back empty.
		/// </summary>
		public OperationResult<MbcHbResult> Estimate(IHBProgress progress)
		{
			string results = null;
			string alphaFile = null;
			string priorCovarianceMatrixFile = null;
			string logFile = null;

			try
			{
				if (progress != null)
					progress.SetStatusMessage("Preparing for estimation...", 0);

				// A seed of 0 means the seed comes from the clock. Ticks % 10000 + 1 falls in
				// 1..10000, so the generated seed is never 0. The seed actually used is written to
				// the log.
				int randomSeed = _dataProvider.RandomSeed;
				if (randomSeed == 0)
					randomSeed = Convert.ToInt32((DateTime.Now.Ticks % 10000) + 1);
				rand.Seed(randomSeed);

				// Without covariates theta has a single row, the intercept. With covariates theta
				// is Covariates.Length x NumVariables, and iVariablesByCovariates is its flattened
				// length, for example 3 x 8 = 24.
				iNumCovariates = _dataProvider.UseCovariates ? _dataProvider.Covariates.Length : 1;
				iVariablesByCovariates = _dataProvider.NumVariables * iNumCovariates;

				// Order matters. InitializeMembers creates ICurBetas, m_aadLambda and the normal
				// sampler. InitializeTheta allocates m_aadZpZ and m_aadTheta. InitializeBetas then
				// fills Lambda and Z'Z and computes the starting log-likelihoods.
				InitializeMembers();
				InitializePriorCovarianceMatrix();
				InitializeTheta();
				InitializeBetas();

				// Starting proposal scale. It adapts during burn-in and then stays fixed.
				dJumpSize = 0.1;
				// Any NumDrawsToSave*SkipDraws consecutive iterations contain exactly
				// NumDrawsToSave multiples of SkipDraws, so exactly that many draws are saved
				// after burn-in. Example: 1000 burn-in + 200 draws x 5 skip = 2000 iterations,
				// saving at 1005, 1010, ..., 2000.
				int iTotalIterations = _dataProvider.BurnInIterations + (_dataProvider.NumDrawsToSave * _dataProvider.SkipDraws);
				if (progress != null)
				{
					progress.Start();
					progress.SetGraphXScale(_dataProvider.BurnInIterations, iTotalIterations);
					progress.SetGraphLegendText("Parameter Estimates", "Iterations", _dataProvider.Constraints != null && _dataProvider.Constraints.Length > 0 ? "Mean Constrained Beta" : "Mean Beta");
					progress.SetVariableLabels(_dataProvider.VariableLabels.ToArray());
				}

				// oHeader holds the fixed settings text. oResults is rebuilt from it on saved
				// iterations, and its last content becomes Results.
				StringBuilder oHeader = new StringBuilder();
				StringBuilder oResults = new StringBuilder();
				oHeader.AppendLine("Preliminary iterations               {0,8}", _dataProvider.BurnInIterations);
				oHeader.AppendLine("Draws used per respondent            {0,8}", _dataProvider.NumDrawsToSave);
				oHeader.AppendLine("Skip factor for draws used           {0,8}", _dataProvider.SkipDraws);
				oHeader.AppendLine("Total iterations                     {0,8}", iTotalIterations);
				oHeader.AppendLine("Number of respondents                {0,8}", _dataProvider.NumRespondents);
				oHeader.AppendLine("Parameters per respondent            {0,8}", _dataProvider.NumVariables);
				if (_dataProvider.Constraints != null && _dataProvider.Constraints.Length > 0)
					oHeader.AppendLine("Constraints in use                   {0,8}", _dataProvider.Constraints.Length);
				else
					oHeader.AppendLine("No constraints in use");
				if (_dataProvider.UseCovariates)
					oHeader.AppendLine("Number of covariates                 {0,8}", iNumCovariates);

				if (_dataProvider.ALP)
				{
					alphaFile = Path.GetTempFileName();
					filAlp = new StreamWriter(alphaFile, false, Encoding.UTF8);
				}
				// With covariates, the alpha file gets two header rows: covariate names, then
				// variable labels. Both rows are in covariate-major order, matching how the theta
				// rows are written. Without covariates there is one row of labels.
				if (filAlp != null && iNumCovariates > 1)
				{
					string sListSeparator = CultureInfo.InvariantCulture.TextInfo.ListSeparator;
					filAlp.Write("Iteration");
					for (int iCovariate = 0; iCovariate < iNumCovariates; iCovariate++)
						for (int iVariable = 0; iVariable < _dataProvider.NumVariables; iVariable++)
							filAlp.Write("{0}{1}", sListSeparator, _dataProvider.Covariates[iCovariate]);
					filAlp.WriteLine();

					for (int iCovariate = 0; iCovariate < iNumCovariates; iCovariate++)
						foreach (string sVariableName in _dataProvider.VariableLabels)
							filAlp.Write("{0}{1}", sListSeparator, sVariableName);
					filAlp.WriteLine();
				}
				else if (filAlp != null)
				{
					string sListSeparator = CultureInfo.InvariantCulture.TextInfo.ListSeparator;
					filAlp.Write("Iteration");
					foreach (string sVariableName in _dataProvider.VariableLabels)
						filAlp.Write("{0}{1}", sListSeparator, sVariableName);
					filAlp.WriteLine();
				}

				// Written once, after InitializePriorCovarianceMatrix, so the file holds the
				// already scaled matrix, one row per line. This writer is disposed here, while the
				// alpha and log writers stay open through the loop and are closed in finally.
				if (_dataProvider.PRC)
				{
					priorCovarianceMatrixFile = Path.GetTempFileName();
					using (StreamWriter filPrc = new StreamWriter(priorCovarianceMatrixFile, false, Encoding.UTF8))
					{
						string sListSeparator = CultureInfo.InvariantCulture.TextInfo.ListSeparator;
						for (int i = 0; i < m_mtrxPriorCovariance.RowCount(); i++)
						{
							filPrc.Write(m_mtrxPriorCovariance[i, 0].ToString(CultureInfo.InvariantCulture));
							for (int j = 1; j < m_mtrxPriorCovariance.ColumnCount(); j++)
								filPrc.Write("{0}{1}", sListSeparator, m_mtrxPriorCovariance[i, j].ToString(CultureInfo.InvariantCulture));
							filPrc.WriteLine();
						}
					}
				}

				if (_dataProvider.LOG)
				{
					logFile = Path.GetTempFileName();
					filLog = new StreamWriter(logFile, false, Encoding.UTF8);
				}

				if (filLog != null)
				{
					filLog.WriteLine("MBC/HB Estimation ({0} {1})", DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString());
					filLog.WriteLine("=====================================================");
					filLog.WriteLine(oHeader.ToString());
					filLog.WriteLine("Random seed                          {0,8}", randomSeed);
					filLog.WriteLine();
					filLog.WriteLine();
					filLog.WriteLine(" Iteration  Jump Size Acceptance Pct. Cert.        RLH    Avg Var  Param RMS");
				}

				// Smoothed copy of the mean constrained betas for the graph, used whenever
				// GraphData is not PopulationMean.
				double[] adConstrainedMeanGraphBetas = new double[_dataProvider.NumVariables];
				// iCurrentDraw indexes IDraws and only advances after a saved post-burn-in
				// iteration. Saving calls to ComputeBetas therefore see 0..NumDrawsToSave-1.
				iCurrentDraw = 0;
				bool lAfterBurnin = false;
				bool lFirstPass = true;
				bool lFirstPassGraph = true;
				DateTime dtStart = DateTime.Now;
				// During burn-in, dTargetJumpSize is an exponential average of the adapted jump
				// size. From the first post-burn-in iteration on, dJumpSize is pinned to it.
				double dTargetJumpSize = dJumpSize;
				int iIteration;
				bool lCanceled = false;
				for (iIteration = 1; iIteration <= iTotalIterations; iIteration++)
				{
					// Set before ComputeBetas so the first post-burn-in iteration already uses the
					// frozen jump size and can save its draw.
					lAfterBurnin |= iIteration > _dataProvider.BurnInIterations;
					// SkipDraws is used as a modulus. Besides choosing saved draws, it also thins
					// the statistics text and the alpha rows, including during burn-in.
					bool lSaveThisIteration = iIteration % _dataProvider.SkipDraws == 0;
					if (lAfterBurnin)
						dJumpSize = dTargetJumpSize;

					// The betas use the previous Lambda and theta. Lambda is then drawn from the
					// new betas and the previous theta, and theta from the new betas and the new
					// Lambda. ComputeTheta reads adSumBetas, which ComputeBetas fills in this same
					// iteration.
					ComputeBetas(lAfterBurnin && lSaveThisIteration);
					ComputeLambda();
					if (_dataProvider.UseCovariates)
						ComputeThetaWithCovariates();
					else
						ComputeTheta();

					if (lAfterBurnin && lSaveThisIteration)
						iCurrentDraw++;

					// Average variance is the trace of Lambda over NumVariables; a diagonal of 2,
					// 4 and 6 gives 4.
					m_oReportingHelpers.dAvgVariance = 0.0;
					for (int i = 0; i < _dataProvider.NumVariables; i++)
						m_oReportingHelpers.dAvgVariance += m_aadLambda[i, i];
					m_oReportingHelpers.dAvgVariance /= _dataProvider.NumVariables;

					// Certainty compares the fit with equal-chance choice: null -100 and current
					// -60 give (-100+60)/-100 = 0.4. RLH is the per-task geometric-mean
					// likelihood, so -60 over 50 tasks gives exp(-1.2) ≈ 0.301.
					m_oReportingHelpers.dPercentCertainty = (dTotalNullLogLikelihood - dTotalLogLikelihood) / dTotalNullLogLikelihood;
					m_oReportingHelpers.dTotalRLH = Math.Exp(dTotalLogLikelihood / iTotalTasks);

					// The first iteration seeds the running averages. After that, each average
					// gives the new value a weight of 0.01.
					if (lFirstPass)
					{
						lFirstPass = false;
						m_oReportingHelpers.dAvgPercentCertainty = m_oReportingHelpers.dPercentCertainty;
						m_oReportingHelpers.dAvgTotalRLH = m_oReportingHelpers.dTotalRLH;
						m_oReportingHelpers.dAvgAvgVariance = m_oReportingHelpers.dAvgVariance;
						m_oReportingHelpers.dAvgParameterRMS = m_oReportingHelpers.dParameterRMS;
					}
					else
					{
						m_oReportingHelpers.dAvgPercentCertainty = 0.99 * m_oReportingHelpers.dAvgPercentCertainty + 0.01 * 
							m_oReportingHelpers.dPercentCertainty;
						m_oReportingHelpers.dAvgTotalRLH = 0.99 * m_oReportingHelpers.dAvgTotalRLH + 0.01 * m_oReportingHelpers.dTotalRLH;
						m_oReportingHelpers.dAvgAvgVariance = 0.99 * m_oReportingHelpers.dAvgAvgVariance + 0.01 * 
							m_oReportingHelpers.dAvgVariance;
						m_oReportingHelpers.dAvgParameterRMS = 0.99 * m_oReportingHelpers.dAvgParameterRMS + 0.01 * 
							m_oReportingHelpers.dParameterRMS;
					}

					if (progress != null)
					{
						if (lSaveThisIteration)
						{
							// Rebuilt from the header each time, so the text shows only the latest
							// saved iteration.
							oResults = new StringBuilder(oHeader.ToString());
							oResults.AppendLine();
							oResults.AppendLine("Iteration                            {0,8}", iIteration);
							oResults.AppendLine("                      Current         Average");
							oResults.AppendLine("Pct. Cert.           {0,8:F3}        {1,8:F3}", m_oReportingHelpers.dPercentCertainty, m_oReportingHelpers.dAvgPercentCertainty);
							oResults.AppendLine("RLH                  {0,8:F3}        {1,8:F3}", m_oReportingHelpers.dTotalRLH, m_oReportingHelpers.dAvgTotalRLH);
							oResults.AppendLine("Avg Variance         {0,8:F3}        {1,8:F3}", m_oReportingHelpers.dAvgVariance, m_oReportingHelpers.dAvgAvgVariance);
							oResults.AppendLine("Parameter RMS        {0,8:F3}        {1,8:F3}", m_oReportingHelpers.dParameterRMS,
												 m_oReportingHelpers.dAvgParameterRMS);
							// Rate and remaining time come from wall-clock time since the loop
							// started. For example, 100 iterations in 20 seconds is 5 per second,
							// so 19900 iterations left give 3980 seconds. Skipped on the first
							// iteration.
							if (iIteration > 1)
							{
								TimeSpan span = DateTime.Now - dtStart;
								double dIterationsPerSecond = (double)iIteration / span.TotalSeconds;
								double dSecondsRemaining = (double)(iTotalIterations - iIteration) / dIterationsPerSecond;
								oResults.AppendLine();
								oResults.AppendLine("Iterations/Sec                       {0,8:F2}", dIterationsPerSecond);
								oResults.AppendLine("Time Elapsed              {0,19:g}", span.ToHourlyTimeString());
								oResults.AppendLine("Time Remaining            {0,19:g}", TimeSpan.FromSeconds(dSecondsRemaining).ToHourlyTimeString());
							}
							progress.SetGraphStatistics(oResults.ToString());
						}

						// SkipGraph is a modulus, so the graph updates every SkipGraph iterations.
						// PopulationMean shows the current mean constrained betas. Any other
						// setting shows a 0.99/0.01 smoothed copy, seeded on its first update.
						if (iIteration % _dataProvider.SkipGraph == 0)
						{
							if (_dataProvider.GraphData == GraphData.PopulationMean)
								progress.SetGraphUtilities(iIteration, m_adMeanConstrainedBetas, m_adMeanConstrainedBetas);
							else
							{
								if (lFirstPassGraph)
								{
									lFirstPassGraph = false;
									m_adMeanConstrainedBetas.CopyTo(adConstrainedMeanGraphBetas, 0);
								}
								else
								{
									for (int i = 0; i < _dataProvider.NumVariables; i++)
										adConstrainedMeanGraphBetas[i] = adConstrainedMeanGraphBetas[i] * 0.99 + m_adMeanConstrainedBetas[i] * 0.01;
								}
								progress.SetGraphUtilities(iIteration, adConstrainedMeanGraphBetas, adConstrainedMeanGraphBetas);
							}
						}

						progress.SetStatusMessage(string.Format("Iteration {0} of {1}", iIteration, iTotalIterations),
											 (double)iIteration / iTotalIterations);

						// Cancellation is only checked when progress exists. Breaking here skips
						// this iteration's alpha row, log line and jump-size update.
						if (progress.CheckForCancel())
						{
							lCanceled = true;
							break;
						}
					}

					// Rows follow SkipDraws whether or not burn-in is over. Each row is theta
					// flattened covariate by covariate.
					if (lSaveThisIteration && filAlp != null)
					{
						filAlp.Write(iIteration);
						for (int iCovariate = 0; iCovariate < iNumCovariates; iCovariate++)
							for (int iVariable = 0; iVariable < _dataProvider.NumVariables; iVariable++)
								filAlp.Write("{0}{1}", CultureInfo.InvariantCulture.TextInfo.ListSeparator,
											m_aadTheta[iCovariate, iVariable].ToString(CultureInfo.InvariantCulture));
						filAlp.WriteLine();
					}

					// One log line every SkipPrinting iterations, in the columns of the header
					// written above.
					if (filLog != null && iIteration > 0 && iIteration % _dataProvider.SkipPrinting == 0)
						filLog.WriteLine("{0,10} {1,10:F3} {2,10:F3} {3,10:F3} {4,10:F3} {5,10:F3} {6,10:F3}",
						                iIteration, dJumpSize, dAcceptance, m_oReportingHelpers.dPercentCertainty, m_oReportingHelpers.dTotalRLH,
						                m_oReportingHelpers.dAvgVariance, m_oReportingHelpers.dParameterRMS);

					// During burn-in the jump size grows by 10% when acceptance is above
					// TargetAcceptance and shrinks by 10% when below. For example, acceptance 0.4
					// against a target of 0.3 turns 0.1 into 0.11. Exact equality leaves it
					// unchanged.
					if (!lAfterBurnin)
					{
						if (dAcceptance > _dataProvider.TargetAcceptance)
							dJumpSize *= 1.1;
						if (dAcceptance < _dataProvider.TargetAcceptance)
							dJumpSize *= 0.9;
						if (dJumpSize < 0)
							dJumpSize = 0.01;

						// Smooths these changes. The value reached at the end of burn-in becomes
						// the fixed jump size.
						dTargetJumpSize = 0.99 * dTargetJumpSize + 0.01 * dJumpSize;
					}
				}

				// After a full run the loop variable ends at iTotalIterations + 1, hence the minus
				// one. After a cancel it holds the iteration that was in progress. Runs over an
				// hour report whole hours plus the leftover minutes.
				if (iIteration > 0 && filLog != null)
				{
					filLog.WriteLine();
					TimeSpan span = DateTime.Now - dtStart;
					if (span.TotalHours > 1)
						filLog.WriteLine("This session did {0} iterations in {1} hours, {2} minutes.", iIteration - (lCanceled ? 0 : 1),
										Math.Floor(span.TotalHours), span.Minutes);
					else
						filLog.WriteLine("This session did {0} iterations in {1} minutes, {2} seconds.", iIteration - (lCanceled ? 0 : 1),
										span.Minutes, span.Seconds);
				}

				if (progress != null)
				{
					progress.SetStatusMessage("Finished", 1);
					progress.Finished(lCanceled ? OperationResultStatus.Canceled : OperationResultStatus.Success);
				}

				// finally still closes the writers on this path, and the temp file paths are not
				// returned.
				if (lCanceled)
					return new OperationResult<MbcHbResult>(OperationResultStatus.Canceled, null, null);

				// Results stays empty when progress is null, because oResults is only filled
				// inside the progress branch.
				results = oResults.ToString();
			}
			catch (Exception ex)
			{
				// Any exception becomes a Failure result, including an unsatisfiable constraint
				// set or a column-count mismatch in InitializeBetas. Its message is also pushed to
				// progress.
				OperationResult<MbcHbResult> error = new OperationResult<MbcHbResult>(OperationResultStatus.Failure, "Error: " + ex.Message, null);
				if (progress != null)
				{
					progress.SetStatusMessage(error.Message, 0);
					progress.Finished(error.Status);
				}
				return error;
			}
			finally
			{
				// Runs on success, cancel and failure alike. The writers are set to null because
				// the loop, and any later Estimate call, test these fields for null to decide
				// whether to write.
				if (filAlp != null)
				{
					filAlp.Close();
					filAlp = null;
				}
				if (filLog != null)
				{
					filLog.Close();
					filLog = null;
				}
			}

			// Utilities is this instance, so callers read the saved draws back through the
			// IHBUtilities methods below.
			MbcHbResult mbcHbResult = new MbcHbResult
			{
				Utilities = this,
				Results = results,
				AlphaFile = alphaFile,
				PriorCovarianceMatrixFile = priorCovarianceMatrixFile,
				LogFile = logFile
			};
			return new OperationResult<MbcHbResult>(OperationResultStatus.Success, null, mbcHbResult);
		}

		/// <summary>
		/// Allocates per-run storage sized from the data provider. Scratch arrays in the helper
		/// structs are reused by every respondent and iteration rather than reallocated.
		/// </summary>
		private void InitializeMembers()
		{
			ICurBetas = CurrentBetas.Create(_dataProvider.NumRespondents, _dataProvider.UseCovariates ? _dataProvider.Covariates.Length : 1,
											 _dataProvider.NumVariables);
			IDraws = CumulativeDraws.Create(_dataProvider.NumRespondents, _dataProvider.NumDrawsToSave, _dataProvider.NumVariables);
			// Built on rand after rand.Seed has run, so normal draws follow the chosen seed.
			oMVNormals = new BoxMullerNormalSampler(rand, 500);

			m_aadLambda = new double[_dataProvider.NumVariables, _dataProvider.NumVariables];
			m_aadLambdaInverse = new double[_dataProvider.NumVariables, _dataProvider.NumVariables];
			adSumBetas = new double[_dataProvider.NumVariables];
			m_adMeanConstrainedBetas = new double[_dataProvider.NumVariables];

			m_fncComputeBetasHelpers.aadCovariances = new double[_dataProvider.NumVariables, _dataProvider.NumVariables];
			m_fncComputeBetasHelpers.adZ = new double[iNumCovariates];
			m_fncComputeBetasHelpers.adBetas = new double[_dataProvider.NumVariables];
			m_fncComputeBetasHelpers.adNewBetas = new double[_dataProvider.NumVariables];
			m_fncComputeBetasHelpers.adBetaDeltas = new double[_dataProvider.NumVariables];
			m_fncComputeBetasHelpers.adConstrainedBetas = new double[_dataProvider.NumVariables];
			m_fncComputeBetasHelpers.adConstrainedNewBetas = new double[_dataProvider.NumVariables];
			m_fncComputeBetasHelpers.adSumBeta = new double[_dataProvider.NumVariables];
			m_fncComputeBetasHelpers.adSumBeta2 = new double[_dataProvider.NumVariables];

			m_fncComputeLogPriorBetaHelpers.adTemp = new double[_dataProvider.NumVariables];

			m_fncComputeLambdaHelpers.aadCovariances = new double[_dataProvider.NumVariables, _dataProvider.NumVariables];
			m_fncComputeLambdaHelpers.adBetas = new double[_dataProvider.NumVariables];
			m_fncComputeLambdaHelpers.adTemp = new double[_dataProvider.NumVariables];
		}

		/// <summary>
		/// Builds the prior scale for Lambda. Groups larger than one get 2*PriorVariance on the
		/// diagonal and PriorVariance between their own columns; single columns get PriorVariance.
		/// Everything is then multiplied by NumVariables + PriorDegreesOfFreedom. Example with
		/// groups [2,1], PriorVariance 1 and 5 degrees of freedom: [[2,1,0],[1,2,0],[0,0,1]] x 8.
		/// </summary>
		private void InitializePriorCovarianceMatrix()
		{
			m_mtrxPriorCovariance = new double[_dataProvider.NumVariables, _dataProvider.NumVariables];
			int[] aiVariableGroups = _dataProvider.VariableGroups;
			int iVariable = 0;
			// Groups are laid out consecutively from column 0, so the group sizes must not add up
			// to more than NumVariables.
			for (int iGroup = 0; iGroup < aiVariableGroups.Length; iGroup++)
			{
				if (aiVariableGroups[iGroup] > 1)
				{
					for (int j = 0; j < aiVariableGroups[iGroup]; j++)
					{
						for (int k = j; k < aiVariableGroups[iGroup]; k++)
						{
							if (j == k)
							{
								m_mtrxPriorCovariance[iVariable + j, iVariable + k] = _dataProvider.PriorVariance * 2;
							}
							else
							{
								m_mtrxPriorCovariance[iVariable + j, iVariable + k] = _dataProvider.PriorVariance;
								m_mtrxPriorCovariance[iVariable + k, iVariable + j] = m_mtrxPriorCovariance[iVariable + j, iVariable + k];
							}
						}
					}
					iVariable += aiVariableGroups[iGroup];
				}
				else
				{
					m_mtrxPriorCovariance[iVariable, iVariable] = _dataProvider.PriorVariance;
					iVariable++;
				}
			}
			for (int i = 0; i < _dataProvider.NumVariables; i++)
				for (int j = 0; j < _dataProvider.NumVariables; j++)
					m_mtrxPriorCovariance[i, j] *= (_dataProvider.NumVariables + _dataProvider.PriorDegreesOfFreedom);
		}

		private void InitializeTheta()
		{
			// Theta prior: each element has variance 100, so the inverse adds 0.01 to the diagonal
			// in both theta draws.
			double[,] aadPriorThetaVariances = new double[iVariablesByCovariates, iVariablesByCovariates];
			for (int i = 0; i < iVariablesByCovariates; i++)
				aadPriorThetaVariances[i, i] = 100;
			m_aadPriorThetaVariancesInverse = BRASATEC.Analysis.Mathematics.Statistics.LinearAlgebra.Inverse(aadPriorThetaVariances);

			// These arrays start at zero, so the first ComputeBetas centres every respondent's
			// prior at zero.
			m_aadZpZ = new double[iNumCovariates, iNumCovariates];
			m_adZTheta = new double[_dataProvider.NumVariables];
			m_aadTheta = new double[iNumCovariates, _dataProvider.NumVariables];

			m_fncComputeThetaHelpers.adBetas = new double[_dataProvider.NumVariables];
			m_fncComputeThetaHelpers.adZ = new double[iNumCovariates];
			m_fncComputeThetaHelpers.mtrxV = new double[_dataProvider.NumVariables * iNumCovariates, _dataProvider.NumVariables * iNumCovariates];
			m_fncComputeThetaHelpers.adSumZpLambdaInvBStar = new double[_dataProvider.NumVariables * iNumCovariates];
			m_fncComputeThetaHelpers.adLambdaInvBeta = new double[_dataProvider.NumVariables];
			m_fncComputeThetaHelpers.adU = new double[_dataProvider.NumVariables * iNumCovariates];
			m_fncComputeThetaHelpers.adTheta = new double[_dataProvider.NumVariables * iNumCovariates];

			m_fncComputeLambdaHelpers.adZ = new double[iNumCovariates];
		}

		/// <summary>
		/// Seeds Lambda as the identity, accumulates Z'Z from respondent demographics, and gives
		/// every respondent the same starting betas and its own starting log-likelihood.
		/// </summary>
		private void InitializeBetas()
		{
			m_aadLambda.InitializeZero();
			for (int i = 0; i < _dataProvider.NumVariables; i++)
				m_aadLambda[i, i] = 1;

			m_aadZpZ.InitializeZero();

			double[] adDemographics = null;

			// A zero vector passes every rule, since each rule tests a strict inequality against 0
			// or against another zero. Every respondent therefore starts at zero betas.
			double[] adConstrainedUtilities = new double[_dataProvider.NumVariables];
			Constrain(adConstrainedUtilities, ref adConstrainedUtilities);
			dTotalNullLogLikelihood = 0;
			iTotalTasks = 0;
			for (int i = 0; i < _dataProvider.NumRespondents; i++)
			{
				BRASATEC.Analysis.Build.Mbc.BuildRespondent respondent = _dataProvider.GetRespondent(i);
				// Respondents without demographics count as a single intercept of 1 and add only
				// to Z'Z[0,0].
				if (respondent.Demographics == null || respondent.Demographics.Length == 0)
				{
					adDemographics = new double[] { 1 };
					m_aadZpZ[0, 0]++;
				}
				else
				{
					adDemographics = respondent.Demographics;
					for (int j = 0; j < iNumCovariates; j++)
						for (int k = 0; k < iNumCovariates; k++)
							m_aadZpZ[j, k] += adDemographics[j] * adDemographics[k];
				}
				iTotalTasks += respondent.Tasks.Length;
				double dLogLikelihood = 0.0;
				for (int j = 0; j < respondent.Tasks.Length; j++)
				{
					// Every task must have exactly NumVariables columns; otherwise the exception
					// ends Estimate with a Failure.
					if (_dataProvider.NumVariables != respondent.Tasks[j].X.ColumnCount())
						throw new Exception(String.Format("For respondent {0}, the data file has a different number of variables ({1}) than the project " + 
							"specifies ({2}).", respondent.ID, _dataProvider.NumVariables, respondent.Tasks[j].X.ColumnCount()));

					// At zero betas all scenarios are equally likely. A 3-scenario task with one
					// chosen row therefore adds log(1/3), matching its null term -log 3, so
					// starting certainty is 0.
					dLogLikelihood += ComputeLogLikelihood(respondent.Tasks[j].X, respondent.Tasks[j].Y, adConstrainedUtilities);
					dTotalNullLogLikelihood -= Math.Log(respondent.Tasks[j].X.RowCount());
				}
				// This stored log-likelihood serves as the current value in the first Metropolis
				// step.
				ICurBetas.Set(i, dLogLikelihood, adDemographics, adConstrainedUtilities);
			}
		}

		/// <summary>
		/// One random-walk Metropolis step per respondent. It also produces the totals that
		/// Estimate reports and that ComputeTheta uses, and saves a draw when bSaveThisDraw is set.
		/// </summary>
		private void ComputeBetas(bool bSaveThisDraw)
		{
			dTotalLogLikelihood = 0;
			dAcceptance = 0;
			m_oReportingHelpers.dParameterRMS = 0;
			// Proposal covariance is dJumpSize times the current Lambda. Its Cholesky factor is
			// computed once and reused for every respondent this iteration.
			for (int i = 0; i < _dataProvider.NumVariables; i++)
				for (int j = 0; j < _dataProvider.NumVariables; j++)
					m_fncComputeBetasHelpers.aadCovariances[i, j] = dJumpSize * m_aadLambda[i, j];
			m_fncComputeBetasHelpers.aadCovariances = BRASATEC.Analysis.Mathematics.Statistics.LinearAlgebra.Cholesky(m_fncComputeBetasHelpers.aadCovariances);

			adSumBetas.InitializeZero();
			m_adMeanConstrainedBetas.InitializeZero();
			for (int i = 0; i < _dataProvider.NumRespondents; i++)
			{
				BRASATEC.Analysis.Build.Mbc.BuildRespondent respondent = _dataProvider.GetRespondent(i);
				double dCurrentLLH = 0;
				ICurBetas.Get(i, ref dCurrentLLH, ref m_fncComputeBetasHelpers.adZ, ref m_fncComputeBetasHelpers.adBetas);

				// m_adZTheta is this respondent's prior mean, Z times theta. ComputeLogPriorBeta
				// reads it from the field, so it must be filled before the two prior calls below.
				m_adZTheta.InitializeZero();
				for (int j = 0; j < iNumCovariates; j++)
					for (int k = 0; k < _dataProvider.NumVariables; k++)
						m_adZTheta[k] += m_fncComputeBetasHelpers.adZ[j] * m_aadTheta[j, k];

				oMVNormals.DrawNormalVector(m_fncComputeBetasHelpers.aadCovariances, ref m_fncComputeBetasHelpers.adBetaDeltas);
				for (int j = 0; j < _dataProvider.NumVariables; j++)
					m_fncComputeBetasHelpers.adNewBetas[j] = m_fncComputeBetasHelpers.adBetas[j] + m_fncComputeBetasHelpers.adBetaDeltas[j];

				// The candidate is constrained for its likelihood. The current betas are
				// constrained for the means and the saved draws.
				Constrain(m_fncComputeBetasHelpers.adBetas, ref m_fncComputeBetasHelpers.adConstrainedBetas);
				Constrain(m_fncComputeBetasHelpers.adNewBetas, ref m_fncComputeBetasHelpers.adConstrainedNewBetas);

				double dCandidateLLH = 0;
				for (int j = 0; j < respondent.Tasks.Length; j++)
					dCandidateLLH += ComputeLogLikelihood(respondent.Tasks[j].X, respondent.Tasks[j].Y, m_fncComputeBetasHelpers.adConstrainedNewBetas);
				// Priors use the unconstrained betas. In the first iteration ComputeLambda has not
				// yet filled m_aadLambdaInverse, which is still all zeros, so both priors are 0.
				double logPriorBetaBefore = ComputeLogPriorBeta(m_fncComputeBetasHelpers.adBetas);
				double dCandidateLogPriorBeta = ComputeLogPriorBeta(m_fncComputeBetasHelpers.adNewBetas);

				double dTotalRespondentLLH = dCurrentLLH;
				// The current log-likelihood is the stored value, not recomputed. A candidate
				// whose log posterior is 0.5 higher gives exp(0.5) ≈ 1.65; one that is 1 lower
				// gives ≈ 0.37. The candidate is taken when the random draw does not exceed the
				// ratio.
				double dMetropolisRatio = Math.Exp(dCandidateLLH + dCandidateLogPriorBeta - (dCurrentLLH + logPriorBetaBefore));
				if (rand.NextDouble(1) <= dMetropolisRatio)
				{
					dTotalRespondentLLH = dCandidateLLH;
					dAcceptance++;
					m_fncComputeBetasHelpers.adNewBetas.CopyTo(m_fncComputeBetasHelpers.adBetas, 0);
					m_fncComputeBetasHelpers.adConstrainedNewBetas.CopyTo(m_fncComputeBetasHelpers.adConstrainedBetas, 0);
					// Stores the candidate's unconstrained betas together with its likelihood, so
					// the next iteration starts from them.
					ICurBetas.Set(i, dCandidateLLH, m_fncComputeBetasHelpers.adZ, m_fncComputeBetasHelpers.adBetas);
				}
				dTotalLogLikelihood += dTotalRespondentLLH;

				// adSumBetas (unconstrained) feeds ComputeTheta. The constrained sum becomes the
				// reported mean. The squared sum becomes the parameter RMS.
				for (int j = 0; j < _dataProvider.NumVariables; j++)
				{
					adSumBetas[j] += m_fncComputeBetasHelpers.adBetas[j];
					m_adMeanConstrainedBetas[j] += m_fncComputeBetasHelpers.adConstrainedBetas[j];
					m_oReportingHelpers.dParameterRMS += m_fncComputeBetasHelpers.adBetas[j] * m_fncComputeBetasHelpers.adBetas[j];
				}

				// RLH per respondent is the geometric mean over tasks, left at 0 for a respondent
				// with no tasks. The saved draw holds the constrained betas.
				if (bSaveThisDraw)
				{
					double dRLH = 0;
					if (respondent.Tasks.Length > 0)
						dRLH = Math.Exp(dTotalRespondentLLH / respondent.Tasks.Length);
					IDraws.Set(i, iCurrentDraw, dRLH, m_fncComputeBetasHelpers.adConstrainedBetas);
				}
			}

			// With no respondents the divisions are skipped and the sums stay 0. RMS is the square
			// root of the mean squared beta: betas 1 and -3 for one respondent give sqrt(10/2) ≈
			// 2.236. Acceptance becomes a fraction, so 30 of 100 gives 0.3.
			if (_dataProvider.NumRespondents > 0)
			{
				for (int i = 0; i < _dataProvider.NumVariables; i++)
					m_adMeanConstrainedBetas[i] /= _dataProvider.NumRespondents;
				m_oReportingHelpers.dParameterRMS /= _dataProvider.NumRespondents;
				m_oReportingHelpers.dParameterRMS /= _dataProvider.NumVariables;
				if (m_oReportingHelpers.dParameterRMS > 0)
					m_oReportingHelpers.dParameterRMS = Math.Sqrt(m_oReportingHelpers.dParameterRMS);
				dAcceptance /= _dataProvider.NumRespondents;
			}
		}

		/// <summary>
		/// Logit log-probability of one task. Rows of aadX are scenarios and adY weights each row's
		/// exponentiated utility. Subtracting the largest utility keeps Math.Exp from overflowing
		/// and leaves the result unchanged when adY has a single 1. Example: utilities 1 and 0 with
		/// the first chosen shift to 0 and -1, giving log(1/(1+e^-1)) ≈ -0.313.
		/// </summary>
		private double ComputeLogLikelihood(double[][] aadX, double[] adY, double[] adBetas)
		{
			int numScenarios = aadX.RowCount();
			m_fncComputeLogLikelihoodHelpers.adXBeta = BRASATEC.Analysis.Mathematics.Statistics.LinearAlgebra.Multiply(aadX, adBetas);
			double dMax = m_fncComputeLogLikelihoodHelpers.adXBeta.Max();
			for (int i = 0; i < numScenarios; i++)
				m_fncComputeLogLikelihoodHelpers.adXBeta[i] -= dMax;
				
			double dTotalExped = 0;
			double dTotalChosen = 1;
			for (int i = 0; i < numScenarios; i++)
			{
				dTotalChosen *= Math.Pow(Math.Exp(m_fncComputeLogLikelihoodHelpers.adXBeta[i]), adY[i]);
				dTotalExped += Math.Exp(m_fncComputeLogLikelihoodHelpers.adXBeta[i]);
			}
			return Math.Log(dTotalChosen / dTotalExped);
		}

		/// <summary>
		/// Returns -0.5 (b - Zθ)' Λ^-1 (b - Zθ), the normal log density without its constant, which
		/// cancels in the Metropolis ratio. Example with one variable: b=2, Zθ=1, Λ^-1=0.5 gives
		/// -0.25.
		/// </summary>
		private double ComputeLogPriorBeta(double[] adBetas)
		{
			for (int i = 0; i < _dataProvider.NumVariables; i++)
				m_fncComputeLogPriorBetaHelpers.adTemp[i] = adBetas[i] - m_adZTheta[i];

			double dRetVal = 0;
			double dTotal = 0;
			for (int iVariable1 = 0; iVariable1 < _dataProvider.NumVariables; iVariable1++)
			{
				dTotal = m_fncComputeLogPriorBetaHelpers.adTemp[iVariable1];
				for (int iVariable2 = 0; iVariable2 < _dataProvider.NumVariables; iVariable2++)
					dRetVal += dTotal * m_fncComputeLogPriorBetaHelpers.adTemp[iVariable2] * m_aadLambdaInverse[iVariable1, iVariable2];
			}
			return dRetVal * -0.5;
		}

		/// <summary>
		/// Intercept-only draw: V = (N Λ^-1 + 0.01 I)^-1, mean = V Λ^-1 Σb, and θ is drawn from
		/// that normal into row 0 of m_aadTheta.
		/// </summary>
		private void ComputeTheta()
		{
			for (int i = 0; i < _dataProvider.NumVariables; i++)
				for (int j = 0; j < _dataProvider.NumVariables; j++)
					m_fncComputeThetaHelpers.mtrxV[i, j] = m_aadLambdaInverse[i, j] * _dataProvider.NumRespondents + m_aadPriorThetaVariancesInverse[i, j];
			m_fncComputeThetaHelpers.mtrxV = BRASATEC.Analysis.Mathematics.Statistics.LinearAlgebra.Inverse(m_fncComputeThetaHelpers.mtrxV);

			// adSumBetas is the sum of unconstrained betas left by this iteration's ComputeBetas.
			m_fncComputeThetaHelpers.adLambdaInvBeta = BRASATEC.Analysis.Mathematics.Statistics.LinearAlgebra.Multiply(m_aadLambdaInverse, adSumBetas);
			m_fncComputeThetaHelpers.adU = BRASATEC.Analysis.Mathematics.Statistics.LinearAlgebra.Multiply(m_fncComputeThetaHelpers.mtrxV, m_fncComputeThetaHelpers.adLambdaInvBeta);
			// The mean needs V itself, so the Cholesky factor replaces V only after adU is
			// computed.
			m_fncComputeThetaHelpers.mtrxV = BRASATEC.Analysis.Mathematics.Statistics.LinearAlgebra.Cholesky(m_fncComputeThetaHelpers.mtrxV);
			oMVNormals.DrawNormalVector(m_fncComputeThetaHelpers.adU, m_fncComputeThetaHelpers.mtrxV, ref m_fncComputeThetaHelpers.adTheta);

			for (int i = 0; i < _dataProvider.NumVariables; i++)
				m_aadTheta[0, i] = m_fncComputeThetaHelpers.adTheta[i];
		}

		/// <summary>
		/// Covariate draw: V = (Z'Z ⊗ Λ^-1 + 0.01 I)^-1, and the mean is V times the sum over
		/// respondents of z_i ⊗ Λ^-1 b_i. Both vectors are covariate-major, with
		/// iVariablesByCovariates entries.
		/// </summary>
		private void ComputeThetaWithCovariates()
		{
			m_fncComputeThetaHelpers.mtrxV = BRASATEC.Analysis.Mathematics.Statistics.LinearAlgebra.Kronecker(m_aadZpZ, m_aadLambdaInverse);

			for (int i = 0; i < iVariablesByCovariates; i++)
				for (int j = 0; j < iVariablesByCovariates; j++)
					m_fncComputeThetaHelpers.mtrxV[i, j] += m_aadPriorThetaVariancesInverse[i, j];
			m_fncComputeThetaHelpers.mtrxV = BRASATEC.Analysis.Mathematics.Statistics.LinearAlgebra.Inverse(m_fncComputeThetaHelpers.mtrxV);

			m_fncComputeThetaHelpers.adSumZpLambdaInvBStar.InitializeZero();
			for (int i = 0; i < _dataProvider.NumRespondents; i++)
			{
				ICurBetas.Get(i, ref m_fncComputeThetaHelpers.adZ, ref m_fncComputeThetaHelpers.adBetas);
				m_fncComputeThetaHelpers.adLambdaInvBeta = BRASATEC.Analysis.Mathematics.Statistics.LinearAlgebra.Multiply(m_aadLambdaInverse, m_fncComputeThetaHelpers.adBetas);
				m_fncComputeThetaHelpers.adZpLambdaInvBeta = BRASATEC.Analysis.Mathematics.Statistics.LinearAlgebra.Kronecker(m_fncComputeThetaHelpers.adZ, m_fncComputeThetaHelpers.adLambdaInvBeta);
				for (int j = 0; j < iVariablesByCovariates; j++)
					m_fncComputeThetaHelpers.adSumZpLambdaInvBStar[j] += m_fncComputeThetaHelpers.adZpLambdaInvBeta[j];
			}

			m_fncComputeThetaHelpers.adU = BRASATEC.Analysis.Mathematics.Statistics.LinearAlgebra.Multiply(m_fncComputeThetaHelpers.mtrxV, m_fncComputeThetaHelpers.adSumZpLambdaInvBStar);
			m_fncComputeThetaHelpers.mtrxV = BRASATEC.Analysis.Mathematics.Statistics.LinearAlgebra.Cholesky(m_fncComputeThetaHelpers.mtrxV);
			oMVNormals.DrawNormalVector(m_fncComputeThetaHelpers.adU, m_fncComputeThetaHelpers.mtrxV, ref m_fncComputeThetaHelpers.adTheta);

			// Unpacks with index = covariate*NumVariables + variable, so with 8 variables element
			// 10 is covariate 1, variable 2.
			int index = 0;
			for (int iCovariate = 0; iCovariate < iNumCovariates; iCovariate++)
				for (int iVariable = 0; iVariable < _dataProvider.NumVariables; iVariable++)
					m_aadTheta[iCovariate, iVariable] = m_fncComputeThetaHelpers.adTheta[index++];
		}

		/// <summary>
		/// Draws Lambda from an inverse Wishart. The scale is S = prior covariance + Σ(b_i -
		/// Z_iθ)(b_i - Z_iθ)'. Summing outer products of normal vectors drawn with covariance S^-1
		/// gives a Wishart draw, which becomes Λ^-1; its inverse becomes Λ.
		/// </summary>
		private void ComputeLambda()
		{
			// Cloned so that adding the residual outer products leaves the prior matrix intact for
			// later iterations.
			m_fncComputeLambdaHelpers.aadCovariances = (double[,])m_mtrxPriorCovariance.Clone();
			double dTerm = 0;
			for (int i = 0; i < _dataProvider.NumRespondents; i++)
			{
				// Residuals use the theta from the previous iteration, or zeros on the first.
				ICurBetas.Get(i, ref m_fncComputeLambdaHelpers.adZ, ref m_fncComputeLambdaHelpers.adTemp);
				for (int j = 0; j < iNumCovariates; j++)
				{
					dTerm = m_fncComputeLambdaHelpers.adZ[j];
					for (int k = 0; k < _dataProvider.NumVariables; k++)
						m_fncComputeLambdaHelpers.adTemp[k] -= dTerm * m_aadTheta[j, k];
				}
				for (int k = 0; k < _dataProvider.NumVariables; k++)
				{
					dTerm = m_fncComputeLambdaHelpers.adTemp[k];
					for (int m = 0; m < _dataProvider.NumVariables; m++)
						m_fncComputeLambdaHelpers.aadCovariances[k, m] += dTerm * m_fncComputeLambdaHelpers.adTemp[m];
				}
			}
			m_fncComputeLambdaHelpers.aadCovariances = BRASATEC.Analysis.Mathematics.Statistics.LinearAlgebra.Inverse(m_fncComputeLambdaHelpers.aadCovariances);
			m_fncComputeLambdaHelpers.aadCovariances = BRASATEC.Analysis.Mathematics.Statistics.LinearAlgebra.Cholesky(
				m_fncComputeLambdaHelpers.aadCovariances);

			m_aadLambdaInverse.InitializeZero();
			// Degrees of freedom: 300 respondents, 10 variables and prior df 5 give 315 normal
			// draws.
			int totalLoop = _dataProvider.NumRespondents + _dataProvider.NumVariables + _dataProvider.PriorDegreesOfFreedom;
			for (int i = 0; i < totalLoop; i++)
			{
				oMVNormals.DrawNormalVector(m_fncComputeLambdaHelpers.aadCovariances, ref m_fncComputeLambdaHelpers.adTemp);
				for (int j = 0; j < _dataProvider.NumVariables; j++)
				{
					dTerm = m_fncComputeLambdaHelpers.adTemp[j];
					for (int k = 0; k < _dataProvider.NumVariables; k++)
						m_aadLambdaInverse[j, k] += dTerm * m_fncComputeLambdaHelpers.adTemp[k];
				}
			}
			// m_aadLambda is replaced with a new array, while m_aadLambdaInverse is refilled in
			// place.
			m_aadLambda = BRASATEC.Analysis.Mathematics.Statistics.LinearAlgebra.Inverse(m_aadLambdaInverse);
		}

		#region Constrain

		/// <summary>
		/// For each column, the index of the first column in its group. Built once, on the first
		/// constrained call, and kept for the life of the instance.
		/// </summary>
		private List<int> lstFirstColumnInGroup = new List<int>();

		/// <summary>
		/// Copies adUtilities, then applies every constraint repeatedly until a full pass changes
		/// nothing, because fixing one rule can break another. After 10000 passes without settling
		/// it throws. Both arguments may be the same array, as in InitializeBetas.
		/// </summary>
		private void Constrain(double[] adUtilities, ref double[] adConstrainedUtilities)
		{
			adUtilities.CopyTo(adConstrainedUtilities, 0);

			if (_dataProvider.Constraints == null || _dataProvider.Constraints.Length == 0)
				return;

			if (lstFirstColumnInGroup.Count == 0)
				ComputeFirstColumnInGroup();

			double dIncrement = 0.0001;
			int count;
			for (count = 0; count < 10000; count++)
			{
				bool lConstrained = false;
				for (int i = 0; i < _dataProvider.Constraints.Length; i++)
				{
					// a1 < 0: column a2 must not be positive, adjusting |a1| columns from a2's
					// group start. a2 int.MaxValue: a1 must not be negative. a2 int.MinValue: a1
					// must not be positive. Other a2 < 0: a1 must not be negative, adjusting |a2|
					// columns from a1's group start. Otherwise a1 must be at least a2.
					int iAttribute1 = _dataProvider.Constraints[i][0];
					int iAttribute2 = _dataProvider.Constraints[i][1];

					// Example: group columns 0..2, a1=-3, a2=1, utilities [0.3,0.4,-0.7]. Column 1
					// is halved to 0.1999, then 0.2001 is taken from all three columns, giving
					// [0.0999,-0.0002,-0.9001].
					if (iAttribute1 < 0)
					{
						if (adConstrainedUtilities[iAttribute2] > 0)
						{
							lConstrained = true;
							double dClutter = (adConstrainedUtilities[iAttribute2]) / 2 + dIncrement;
							adConstrainedUtilities[iAttribute2] = adConstrainedUtilities[iAttribute2] / 2 - dIncrement;
							int iFirstColumnInGroup = lstFirstColumnInGroup[iAttribute2];
							for (int iColumnInGroup = iFirstColumnInGroup; iColumnInGroup < iFirstColumnInGroup + Math.Abs(iAttribute1); iColumnInGroup++)
								adConstrainedUtilities[iColumnInGroup] -= dClutter;
						}
					}
					else if (iAttribute2 == int.MaxValue)
					{
						if (adConstrainedUtilities[iAttribute1] < 0)
						{
							lConstrained = true;
							adConstrainedUtilities[iAttribute1] = 0;
						}
					}
					else if (iAttribute2 == int.MinValue)
					{
						// Only int.MinValue reaches this branch. That sentinel is negative, so its
						// test has to stay ahead of the general a2 < 0 branch below.
						if (adConstrainedUtilities[iAttribute1] > 0)
						{
							lConstrained = true;
							adConstrainedUtilities[iAttribute1] = 0;
						}
					}
					else if (iAttribute2 < 0)
					{
						// Example: group columns 0..1, a1=0, a2=-2, utilities [-0.4,0.4]. Column 0
						// becomes -0.1999, then 0.2001 is added to both columns, giving
						// [0.0002,0.6001].
						if (adConstrainedUtilities[iAttribute1] < 0)
						{
							lConstrained = true;
							double dClutter = (adConstrainedUtilities[iAttribute1]) / 2 - dIncrement;
							adConstrainedUtilities[iAttribute1] = adConstrainedUtilities[iAttribute1] / 2 + dIncrement;
							int iFirstColumnInGroup = lstFirstColumnInGroup[iAttribute1];
							for (int iColumnInGroup = iFirstColumnInGroup; iColumnInGroup < iFirstColumnInGroup + Math.Abs(iAttribute2); iColumnInGroup++)
								adConstrainedUtilities[iColumnInGroup] -= dClutter;
						}
					}
					else if (adConstrainedUtilities[iAttribute1] < adConstrainedUtilities[iAttribute2])
					{
						// Example: a1 at 0.2 and a2 at 0.5 become 0.3501 and 0.3499, keeping their
						// average and leaving a1 just above a2.
						lConstrained = true;
						double dAvg = (adConstrainedUtilities[iAttribute1] + adConstrainedUtilities[iAttribute2]) / 2;
						adConstrainedUtilities[iAttribute1] = dAvg + dIncrement;
						adConstrainedUtilities[iAttribute2] = dAvg - dIncrement;
					}
				}

				if (!lConstrained)
					break;
			}
			// count reaches 10000 only when no pass came out clean. Estimate turns the exception
			// into a Failure.
			if (count == 10000)
				throw new Exception("The constraints could not be satisfied.  Please try fewer constraints.");
		}

		/// <summary>
		/// Example: groups [3,2] give [0,0,0,3,3].
		/// </summary>
		private void ComputeFirstColumnInGroup()
		{
			int iCounter = 0;
			foreach (int iGroupSize in _dataProvider.VariableGroups)
			{
				for (int i = 0; i < iGroupSize; i++)
					lstFirstColumnInGroup.Add(iCounter);
				iCounter += iGroupSize;
			}
		}

		#endregion

		#region Variables

		/// <summary>
		/// Per-respondent current state: log-likelihood, covariate vector and betas, replaced when
		/// a candidate is accepted.
		/// </summary>
		private ICurrentBetas ICurBetas;
		/// <summary>
		/// Saved draws by respondent and draw index, each with its RLH and constrained betas.
		/// </summary>
		private ICumulativeDraws IDraws;
		/// <summary>
		/// Reseeded at the start of each Estimate. It drives both the acceptance tests and the
		/// normal sampler.
		/// </summary>
		private readonly MTUniformGenerator rand = new MTUniformGenerator();
		private BoxMullerNormalSampler oMVNormals;

		/// <summary>
		/// Sum over all tasks of -log(number of scenarios), fixed after InitializeBetas.
		/// </summary>
		private double dTotalNullLogLikelihood;
		private int iTotalTasks;
		private int iNumCovariates;
		private int iVariablesByCovariates;

		/// <summary>
		/// Sum of the respondents' current log-likelihoods after the latest ComputeBetas.
		/// </summary>
		private double dTotalLogLikelihood;
		private int iCurrentDraw;
		private double dJumpSize;
		/// <summary>
		/// Share of respondents whose candidate was accepted in the latest ComputeBetas. It drives
		/// the jump-size adaptation.
		/// </summary>
		private double dAcceptance;

		double[,] m_mtrxPriorCovariance;

		double[,] m_aadPriorThetaVariancesInverse;
		double[] m_adZTheta;
		/// <summary>
		/// Z'Z over all respondents, accumulated once in InitializeBetas.
		/// </summary>
		double[,] m_aadZpZ;
		double[] adSumBetas;
		/// <summary>
		/// Mean constrained betas from the latest ComputeBetas. Also returned by
		/// GetMeanConstrainedBeta.
		/// </summary>
		double[] m_adMeanConstrainedBetas;
		/// <summary>
		/// Rows are covariates and columns are variables.
		/// </summary>
		double[,] m_aadTheta;
		double[,] m_aadLambda;
		double[,] m_aadLambdaInverse;

		/// <summary>
		/// Open only while Estimate runs.
		/// </summary>
		StreamWriter filAlp;
		StreamWriter filLog;

		/// <summary>
		/// Current values together with their 0.99/0.01 running averages.
		/// </summary>
		private struct ReportingHelpers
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

		private ReportingHelpers m_oReportingHelpers;

		ComputeBetasHelpers m_fncComputeBetasHelpers;
		/// <summary>
		/// Scratch arrays for ComputeBetas, sized once in InitializeMembers.
		/// </summary>
		private struct ComputeBetasHelpers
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
		}

		ComputeLambdaHelpers m_fncComputeLambdaHelpers;
		private struct ComputeLambdaHelpers
		{
			public double[,] aadCovariances;
			public double[] adBetas;
			public double[] adTemp;
			public double[] adZ;
		}

		ComputeLogLikelihoodHelpers m_fncComputeLogLikelihoodHelpers;
		private struct ComputeLogLikelihoodHelpers
		{
			public double[] adXBeta;
		}

		ComputeLogPriorBetaHelpers m_fncComputeLogPriorBetaHelpers;
		private struct ComputeLogPriorBetaHelpers
		{
			public double[] adTemp;
		}

		ComputeThetaHelpers m_fncComputeThetaHelpers;
		private struct ComputeThetaHelpers
		{
			public double[] adBetas;
			public double[] adZ;
			public double[,] mtrxV;
			public double[] adLambdaInvBeta;
			public double[] adZpLambdaInvBeta;
			public double[] adSumZpLambdaInvBStar;
			public double[] adU;
			public double[] adTheta;
		}

		#endregion

		#region Interface IHBUtilities methods

		public void Reset()
		{
		}

		public int GetNumRespondents()
		{
			return _dataProvider.NumRespondents;
		}

		public int GetNumDraws()
		{
			return _dataProvider.NumDrawsToSave;
		}

		/// <summary>
		/// iDraw runs 0..NumDrawsToSave-1 in the order the iterations were saved.
		/// </summary>
		public void GetDraw(int iResp, int iDraw, ref double dRLH, ref double[] adUtils)
		{
			IDraws.Get(iResp, iDraw, ref dRLH, ref adUtils);
		}

		/// <summary>
		/// Returns the field array itself, which ComputeBetas overwrites in place on each
		/// iteration.
		/// </summary>
		public double[] GetMeanConstrainedBeta()
		{
			return m_adMeanConstrainedBetas;
		}

		#endregion
	}
}
