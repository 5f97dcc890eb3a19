/*
 * Runs a hierarchical Bayesian linear regression by Gibbs sampling with a Metropolis step. Each
 * iteration of Estimate draws every case's betas, then the between-case covariance Lambda, then
 * the population means Theta (with or without covariates), then the error scale sigma. All these
 * steps share the instance fields, so Estimate calls Initialize, InitializePriorCovarianceMatrix,
 * InitializeTheta and InitializeBetas in that order before the loop. Saved draws are kept either
 * whole per case or as running sums, depending on SaveRandomDraws. At the end the requested
 * outputs go to temporary files returned by key, and a log summarizes fit, heterogeneity and
 * per-case t-ratios.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using BRASATEC.Shared.OperationResult;
using BRASATEC.Analysis.Build.HbReg;
using BRASATEC.Analysis.LegacyHb;
using BRASATEC.Extensions.Core;
using BRASATEC.Analysis.Mathematics.Statistics;
using BRASATEC.Analysis.Mathematics.StatisticalDistributions;
using BRASATEC.Files.Writers.Csv;
using System.Globalization;

namespace BRASATEC.Analysis.HbReg.Engine
{
    /// <summary>
    /// Keeps the whole sampler state in instance fields that every compute method reads and writes,
    /// so the methods only give meaningful results when called in the order Estimate uses.
    /// </summary>
    class HBRegEngineImpl
    {
        // Uniform random number generator.
        private MTUniformGenerator rand = new MTUniformGenerator ();
        /// <summary>
        /// Source of every input (cases, options, labels, constraints); set at the start of
        /// Estimate and read by every other method.
        /// </summary>
        private IDataProvider Provider;
        /// <summary>
        /// Invariant culture, so numbers written to output files use a '.' decimal point whatever
        /// the machine's settings, and its list separator (a comma) delimits the ALP and PRC
        /// columns.
        /// </summary>
        private CultureInfo locale = CultureInfo.InvariantCulture;
        /// <summary>
        /// Maps each column index to the first column of its variable group; built the first time
        /// Constrain needs it, and left empty when there are no constraints.
        /// </summary>
        private List<int> lstFirstColumnInGroup = new List<int>();

        /// <summary>
        /// Per-case current state: the covariate vector z, the unconstrained beta and its
        /// R-squared. ComputeBetas reads and updates it; ComputeLambda and
        /// ComputeThetaWithCovariates read it.
        /// </summary>
        private ICurrentBetas CurrentBetas;
        /// <summary>
        /// Running sums of saved constrained betas per case; allocated only when SaveRandomDraws is
        /// false, so it stays null otherwise.
        /// </summary>
        private ICumulativeBetas CumulativeBetas;
        /// <summary>
        /// Every saved constrained draw per case, indexed by draw slot; allocated only when
        /// SaveRandomDraws is true, otherwise null.
        /// </summary>
        private ICumulativeDraws CumulativeDraws;
        /// <summary>
        /// Normal generator driven by rand; given a Cholesky factor, DrawNormalVector yields
        /// correlated normals for the beta proposals, the Lambda draw and the Theta draw.
        /// </summary>
        private BoxMullerNormalSampler oMVNormals;

        /// <summary>
        /// Total observation rows over all cases, summed in InitializeBetas; the denominator of the
        /// RMS error and the number of normals ComputeSigma draws.
        /// </summary>
        int iTotalTasks;
        /// <summary>
        /// Number of covariates, 1 when covariates are off, so mtrxTheta always has at least one
        /// row.
        /// </summary>
        int iNumCovariates;
        /// <summary>
        /// VariableCount times iNumCovariates, the length of the stacked Theta vector; e.g. 3
        /// variables with 2 covariates gives 6.
        /// </summary>
        int iVariablesByCovariates;
        /// <summary>
        /// Prior scale matrix for Lambda, already multiplied by VariableCount plus
        /// PriorDegreesOfFreedom.
        /// </summary>
        double[][] mtrxPriorCovariance;
        /// <summary>
        /// Inverse of the diagonal prior covariance of the stacked Theta vector.
        /// </summary>
        double[][] mtrxPriorThetaVariancesInverse;
        /// <summary>
        /// Sum over cases of z times z transpose; fixed after InitializeBetas because the
        /// covariates do not change.
        /// </summary>
        double[][] mtrxZpZ;

        /// <summary>
        /// Current error standard deviation; starts at 1 and is redrawn by ComputeSigma each
        /// iteration.
        /// </summary>
        double dSigma;
        /// <summary>
        /// Total squared residual of all cases at their current betas; set by ComputeBetas and read
        /// by ComputeSigma and the RMS error.
        /// </summary>
        double dSumSq;
        /// <summary>
        /// Slot for the next saved draw after burn-in; it grows once per saved iteration, so it
        /// runs from 0 to SavedDrawCount minus 1.
        /// </summary>
        int iCurrentDraw;
        /// <summary>
        /// Scale applied to Lambda to get the Metropolis proposal covariance; tuned during burn-in
        /// and held fixed afterwards.
        /// </summary>
        double dJumpSize;
        /// <summary>
        /// Fraction of cases whose proposal was accepted in the last ComputeBetas call.
        /// </summary>
        double dAcceptance;

        /// <summary>
        /// Population means: one row per covariate, one column per variable; with covariates off it
        /// has a single row.
        /// </summary>
        double[][] mtrxTheta;
        /// <summary>
        /// Scratch holding z times Theta for the case being processed; ComputeDensity reads it, so
        /// it must be filled before that call.
        /// </summary>
        double[]   adZTheta;

        /// <summary>
        /// Sum of unconstrained betas over cases from the last ComputeBetas; ComputeTheta uses it
        /// as the data term for the mean.
        /// </summary>
        double[]   adSumBeta;
        /// <summary>
        /// Mean of constrained betas over cases from the last ComputeBetas, shown on the progress
        /// graph.
        /// </summary>
        double[]   adMeanConstrainedBeta;
        /// <summary>
        /// Current between-case covariance of betas; mtrxLambdaInverse holds its inverse, and
        /// ComputeLambda replaces both in the same call.
        /// </summary>
        double[][] mtrxLambda;
        double[][] mtrxLambdaInverse;

        /// <summary>
        /// Mean R-squared over cases from the last ComputeBetas.
        /// </summary>
        double dMeanRSq;

        // Helpers for each method that are allocated in Initialize.
        ComputeBetasHelpers ComputeBetasMembers;
        /// <summary>
        /// Scratch buffers for ComputeBetas; the covariances matrix is replaced by the Cholesky
        /// factor of the proposal covariance on each call.
        /// </summary>
        struct ComputeBetasHelpers { 
            public double[][] mtrxCovariances;
            public double[] adBeta; 
            public double[] adNewBeta;
            public double[] adBetaDelta; 
            public double[] adConstrainedBeta;
            public double[] adConstrainedNewBeta;
            public double[] adSumBeta;
            public double[] adSumBeta2;
            public double[] adZ;
        }

        ComputeCorrelationHelpers ComputeCorrelationMembers;
        /// <summary>
        /// Holds the X times beta product shared by ComputeCorrelation and ComputeProbability; each
        /// call overwrites it.
        /// </summary>
        struct ComputeCorrelationHelpers { 
            public double[] adXBeta; 
        }

        ComputeDensityHelpers ComputeDensityMembers;
        /// <summary>
        /// Scratch copy of beta minus z Theta for ComputeDensity.
        /// </summary>
        struct ComputeDensityHelpers { 
            public double[] adTemp; 
        }

        ComputeThetaHelpers ComputeThetaMembers;
        /// <summary>
        /// Scratch for the Theta draw; the sizes mix VariableCount with the stacked length
        /// VariableCount times iNumCovariates.
        /// </summary>
        struct ComputeThetaHelpers { 
            public double[] adBetas;
            public double[] adZ;
            public double[][] mtrxV;
            public double[] adLambdaInvBeta;
            public double[] adZpLambdaInvBeta;
            public double[] adSumZpLambdaInvBStar;
            public double[] adU;
            public double[] adTheta;
        }

        ComputeLambdaHelpers ComputeLambdaMembers;
        /// <summary>
        /// Scratch for ComputeLambda: the scatter matrix plus per-case beta and z buffers.
        /// </summary>
        struct ComputeLambdaHelpers {
            public double[][]   mtrxCovariances;
            public double[]     adTemp;
            public double[]     adZ;
        }

        /// <summary>
        /// Runs the whole estimation and returns its status. dicOutputFiles is cleared, then filled
        /// with temporary-file paths under LOG, PRC, ALP, COV, DRA, STD and CSV for the outputs the
        /// provider asks for. strResults receives the last statistics text on success or an error
        /// message on failure. progress may be null, and every use of it is guarded.
        /// </summary>
        public OperationResult Estimate
        (
            IDataProvider provider,
            IHBProgress progress, 
            ref Dictionary<string, string> dicOutputFiles,
            ref string strResults
        ) 
        {
            // The writers stay open across iterations; they start null so that the finally block
            // closes only those that were opened.
            StreamWriter ALPsw =  null;
            CsvFileWriter COVsw = null;
            StreamWriter LOGsw = null;

            // Clear the output files dictionary.
            dicOutputFiles.Clear();

            // Set before any other call, because every helper reads Provider.
            Provider = provider;

            BRASATEC.Shared.OperationResult.OperationResult oRV =
                new BRASATEC.Shared.OperationResult.OperationResult();

            try 
            {
                // The estimator can take some time to reach steady state, so report
                // status until it goes.
                if (progress != null)
                {
                    progress.SetStatusMessage("Preparing for estimation...", 0);
                }

                // A seed of 0 means none was given, so the clock picks one between 1 and 10000;
                // the seed actually used is written to the log so a run can be repeated.
                int iSeed = Provider.RandomSeed;
                if (iSeed == 0) 
                {
                    // Use the time as a random seed value if one wasn't supplied.
                    iSeed = Convert.ToInt32 (DateTime.Now.Ticks % 10000) + 1;
                }
            
                // Initialize the random number generator with the random seed.
                rand.Seed(iSeed);

                // Allocate how many total tasks we will have for each 
                // individual element.
                Initialize ();

                // Initialize the members that are expensive to compute and
                // don't change during execution.
                InitializePriorCovarianceMatrix();
                // Order matters: Initialize sets iNumCovariates and allocates mtrxLambda,
                // InitializeTheta allocates mtrxZpZ and mtrxTheta, and InitializeBetas then fills
                // mtrxZpZ and the starting betas.
                InitializeTheta();
                InitializeBetas();

                // Compute total number of iterations.
                int iIterations =
                    Provider.BurnInIterations +
                    Provider.SavedDrawCount * Provider.SkipDraws;
        
                // Create a summary of estimation options for informational purposes...
                StringBuilder Summary = new StringBuilder ();
                // StatsSummary is rebuilt on each saved iteration only when progress is given, and
                // it becomes strResults at the end; with no progress sink it stays empty.
                StringBuilder StatsSummary = new StringBuilder ();

                Summary.AppendLine ("Preliminary iterations               {0,8}", Provider.BurnInIterations);
                Summary.AppendLine ("Draws used per case                  {0,8}", Provider.SavedDrawCount);
                Summary.AppendLine ("Skip factor for draws used           {0,8}", Provider.SkipDraws);
                // Total iterations are burn-in plus saved draws times skip, e.g. 1000 + 100 × 10 =
                // 2000. Iterations 1001 to 2000 contain exactly 100 multiples of 10, so the saved
                // post-burn-in draws match SavedDrawCount.
                Summary.AppendLine ("Total iterations                     {0,8}", iIterations);
                Summary.AppendLine ("Number of cases                      {0,8}", Provider.RespondentCount);
                Summary.AppendLine ("Parameters to estimate               {0,8}", Provider.VariableCount);
                // Average rows per case, e.g. 2400 rows over 200 cases prints 12.0.
                Summary.AppendLine ("Observations per case                {0,8:F1}", (double)iTotalTasks / Provider.RespondentCount);

                if (Provider.SaveRandomDraws) 
                {
                    Summary.AppendLine ("Saving random draws");
                } 
                else 
                {
                    Summary.AppendLine ("Averaging random draws");
                }   

                if (iNumCovariates > 1) 
                {
                    Summary.AppendLine ("Number of covariates                 {0,8}", iNumCovariates);
                }

                if (Provider.Constraints != null && Provider.Constraints.Length != 0) 
                {
                    Summary.AppendLine ("Constraints in use                   {0,8}", Provider.Constraints.Length);
                }
                else 
                {
                    Summary.AppendLine ("No constraints in use");
                }

                // Open the log file and write the estimation options to it.
                if (Provider.LOG)
                {
                    // Each output goes to its own temporary file. The path is recorded before
                    // writing, so the caller can find it even if the run later fails.
                    string logFile = Path.GetTempFileName();
                    dicOutputFiles["LOG"] = logFile;
                    LOGsw = new StreamWriter(logFile, false, Encoding.UTF8);

                    LOGsw.WriteLine("HB-Reg Estimation ({0} {1})", DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString());
                    LOGsw.WriteLine("=====================================================");
                    LOGsw.WriteLine(Summary.ToString().Trim());

                    if (Provider.CustomPriorCovarianceMatrix)
                    {
                        LOGsw.WriteLine("Using custom prior-covariance matrix");
                    }
                    else
                    {
                        // Prior settings are logged only for the built-in prior, since a custom
                        // matrix has no single variance.
                        LOGsw.WriteLine("Prior variance                       {0,8:F2}", Provider.PriorVariance);
                        LOGsw.WriteLine("Prior degrees of freedom             {0,8}", Provider.PriorDegreesOfFreedom);
                    }

                    LOGsw.WriteLine("Random seed                          {0,8}", iSeed);
                    LOGsw.WriteLine();
                    LOGsw.WriteLine();
                    LOGsw.WriteLine("Iteration        Avg       Heter     Error       Change     Accept     Jump");
                    LOGsw.WriteLine("                 Rsq        RMS       RMS        Alpha      Rate       Size");
                }

                // Write the prior covariance matrix, without the degrees of freedom scaling.
                if (Provider.PRC)
                {
                    string prcFile = Path.GetTempFileName();
                    dicOutputFiles["PRC"] = prcFile;

                    using (StreamWriter PRCsw = new StreamWriter(prcFile, false, Encoding.UTF8))
                    {
                        for (int row = 0; row < mtrxPriorCovariance.RowCount<double>(); row++)
                        {
                            // Divides out the VariableCount plus PriorDegreesOfFreedom factor
                            // applied in InitializePriorCovarianceMatrix, so the file holds the
                            // unscaled prior; e.g. a stored 18 with 4 variables and 5 degrees of
                            // freedom prints 2.
                            double dValue = mtrxPriorCovariance [row] [0] / (Provider.VariableCount + Provider.PriorDegreesOfFreedom);
                            PRCsw.Write(dValue.ToString(locale));

                            for (int col = 1; col < mtrxPriorCovariance.ColumnCount<double>(); col++)
                            {
                                dValue = mtrxPriorCovariance [row] [col] / (Provider.VariableCount + Provider.PriorDegreesOfFreedom);
                                PRCsw.Write("{0}{1}", locale.TextInfo.ListSeparator, dValue.ToString(locale));
                            }

                            PRCsw.WriteLine();
                        }
                    }
                }

                // Open the alpha (theta) draws file and write its header.
                if (Provider.ALP)
                {
                    string alpFile = Path.GetTempFileName();
                    dicOutputFiles["ALP"] = alpFile;
                    ALPsw = new StreamWriter(alpFile, false, Encoding.UTF8);

                    string strSeparator = locale.TextInfo.ListSeparator;
                    ALPsw.Write("Iteration");

                    // With covariates, each draw row holds Theta covariate by covariate, so two
                    // header rows label every column; e.g. covariates A and B with variables x and
                    // y give A, A, B, B over x, y, x, y.
                    if (iNumCovariates > 1)
                    {
                        // First header row holds the covariate labels, the second the variable labels.
                        foreach (string strCovariate in Provider.CovariateLabels)
                        {
                            for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++)
                            {
                                ALPsw.Write("{0}{1}", strSeparator, strCovariate);
                            }
                        }

                        ALPsw.WriteLine();

                        for (int iCovariate = 0; iCovariate < iNumCovariates; iCovariate++)
                        {
                            foreach (string strLabel in Provider.VariableLabels)
                            {
                                ALPsw.Write("{0}{1}", strSeparator, strLabel);
                            }
                        }

                        ALPsw.WriteLine();
                    }
                    else
                    {
                        foreach (string strLabel in Provider.VariableLabels)
                        {
                            ALPsw.Write("{0}{1}", strSeparator, strLabel);
                        }

                        ALPsw.WriteLine();
                    }
                }

                // Open the covariance draws file and write its header.
                if (Provider.COV)
                {
                    string covFile = Path.GetTempFileName();
                    dicOutputFiles["COV"] = covFile;
                    COVsw = new CsvFileWriter(covFile, locale);

                    List<string> headerRecord = new List<string>();
                    headerRecord.Add("Iteration");

                    // The header lists the upper triangle with the diagonal, row by row: labels a,
                    // b, c give a, a x b, a x c, b, b x c, c. Each draw row later writes
                    // mtrxLambda in the same order.
                    string[] labels = Provider.VariableLabels.ToArray();
                    for (int row = 0; row < labels.Length; row++)
                    {
                        headerRecord.Add(labels[row]);

                        for (int col = row + 1; col < labels.Length; col++)
                        {
                            headerRecord.Add(labels[row] + " x " + labels[col]);
                        }
                    }

                    COVsw.WriteRecord(headerRecord);
                }

                // Initialize the arrays to keep totals of the derived data for saved draws
                double[] adMeanBeta = new double[Provider.VariableCount];

                if (progress != null)
                {
                    progress.Start();
                    progress.SetGraphXScale(Provider.BurnInIterations, iIterations);
                    progress.SetGraphLegendText(
                        "Parameter Estimates",
                        "Iterations",
                        Provider.Constraints != null && Provider.Constraints.Length != 0 ? "Mean Constrained Beta" : "Mean Beta");
                    progress.SetVariableLabels(provider.VariableLabels.ToArray());
                }

                // Running mean of the betas shown on the graph.
                double[] adGraphMeanBeta = new double[Provider.VariableCount];

                // Initialize stats...
                double dRunningAveRMSErrorAfterBurnIn;
                // Running values are exponential moving averages with weight 0.01 on each new
                // value, seeded from the values of the first iteration.
                double dRunningAveRMSHeterogeneity;
                double dRunningAveMeanRSq;
                double dRunningAcceptance;
                double dRunningRMSChangeAlpha;
                double dRunningJumpSize;

                double dRMSError;
                double dRMSHeterogeneity;
                double dRMSChangeAlpha;
                dRMSError
                    = dRMSHeterogeneity
                    = dRMSChangeAlpha
                    = dRunningAveRMSErrorAfterBurnIn
                    = dRunningAveRMSHeterogeneity
                    = dRunningAveMeanRSq
                    = dRunningAcceptance
                    = dRunningRMSChangeAlpha
                    = dRunningJumpSize
                    = 0;

                dMeanRSq = 0;
                dAcceptance = 0;

                iCurrentDraw = 0;
                // bHasBurnedIn turns on once Iteration passes BurnInIterations and never turns
                // off. bFirstBurnedInDraw is cleared on the very first iteration, so the averages
                // start at iteration 1.
                bool bHasBurnedIn = false;
                bool bFirstBurnedInDraw = true;
                bool bFirstGraphDraw = true;

                // Keep track of the iterations starting time.
                DateTime StartTime = DateTime.Now;

                int Iteration;

                // Do burn-ins and iterations...
                for (Iteration = 1; Iteration <= iIterations; Iteration++) 
                {
                    bHasBurnedIn |= (Iteration > provider.BurnInIterations);
                    // A draw counts as saved on every multiple of SkipDraws, burn-in included, for
                    // the ALP file; the other stores also require bHasBurnedIn.
                    bool bSaveThisDraw = (Iteration % Provider.SkipDraws == 0);

                    // Save the previous results...
                    double[][] adBetas = mtrxTheta.Copy();

                    // After burn-in the jump size is reset each iteration to its running average.
                    // That average is then updated with the same value, so it stays at its
                    // end-of-burn-in level and tuning stops.
                    if (bHasBurnedIn) 
                    {
                        // After burn-in, use the running average of the jump size.
                        dJumpSize = dRunningJumpSize;
                    }

                    // Estimate all the points for the current iteration
                    ComputeBetas (bHasBurnedIn && bSaveThisDraw);
                    ComputeLambda ();

                    if (Provider.UseCovariates) 
                    {
                        ComputeThetaWithCovariates ();
                    } 
                    else 
                    {
                        ComputeTheta ();
                    }

                    ComputeSigma ();

                    // ALP rows are written on every saved multiple, burn-in included, so the file
                    // shows Theta settling. COV rows below start only after burn-in.
                    if (bSaveThisDraw && ALPsw != null) 
                    {
                        ALPsw.Write (Iteration);
                        for (int iCovariates = 0; iCovariates < iNumCovariates; iCovariates++) 
                        {
                            for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                            {
                                ALPsw.Write ("{0}{1}", locale.TextInfo.ListSeparator, mtrxTheta [iCovariates] [iVariable].ToString(locale));
                            }
                        }
                        ALPsw.WriteLine ();
                    }

                    if (bHasBurnedIn && bSaveThisDraw && COVsw != null)
                    {
                        List<string> utilityCovarianceDraw = new List<string>();
                        utilityCovarianceDraw.Add(string.Format("{0}", Iteration));
                        for (int row = 0; row < Provider.VariableCount; row++)
                        {
                            for (int col = row; col < Provider.VariableCount; col++)
                            {
                                // Writes the upper triangle of Lambda row by row, matching the
                                // header order built above.
                                utilityCovarianceDraw.Add(mtrxLambda[row][col].ToString(locale));
                            }
                        }
                        COVsw.WriteRecord(utilityCovarianceDraw);
                    }

                    // Compute delta Thetas from prior iteration
                    dRMSChangeAlpha = 0;
                    for (int iCovariate = 0; iCovariate < iNumCovariates; iCovariate++) 
                    {
                        for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                        {
                            double temp = mtrxTheta [iCovariate] [iVariable] - adBetas [iCovariate] [iVariable];
                            dRMSChangeAlpha += temp * temp;
                        }
                    }

                    // Change is measured against the copy of Theta taken before the sweep; e.g.
                    // with one covariate and changes 0.3 and 0.4 over 2 variables, sqrt((0.09 +
                    // 0.16) / 2) ≈ 0.354.
                    dRMSChangeAlpha = Math.Sqrt (dRMSChangeAlpha / Provider.VariableCount);

                    // Describe heterogeneity by computing the mean of the variances of the utilities.
                    dRMSHeterogeneity = 0;
                    for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                    {
                        // Heterogeneity is the mean diagonal of Lambda, a mean variance, and the
                        // display takes its square root; e.g. diagonals 4 and 1 give 2.5 and an
                        // RMS of about 1.58.
                        dRMSHeterogeneity += mtrxLambda [iVariable] [iVariable];
                    }

                    dRMSHeterogeneity /= Provider.VariableCount;

                    // Just in case rounding error took heterogeneity below 0.
                    if (dRMSHeterogeneity < 0.0000000001) dRMSHeterogeneity = 0.0000000001;

                    // Compute the root-mean-square error.
                    dRMSError = 0;
                    if (dSumSq > 0) 
                    {
                        // E.g. a total squared error of 50 over 200 rows gives sqrt(0.25) = 0.5;
                        // the value stays 0 when there is no error.
                        dRMSError = Math.Sqrt (dSumSq / iTotalTasks);
                    }

                    if (bFirstBurnedInDraw) 
                    {
                        bFirstBurnedInDraw = false;
                        dRunningAveRMSErrorAfterBurnIn = dRMSError;
                        dRunningAveRMSHeterogeneity = dRMSHeterogeneity;
                        dRunningAveMeanRSq = dMeanRSq;
                        dRunningAcceptance = dAcceptance;
                        dRunningRMSChangeAlpha = dRMSChangeAlpha;
                        dRunningJumpSize = dJumpSize;
                    } 
                    else 
                    {
                        // Keep track of running averages for statistics.
                        dRunningAveRMSErrorAfterBurnIn = 0.99 * dRunningAveRMSErrorAfterBurnIn + 0.01 * dRMSError;
                        dRunningAveRMSHeterogeneity = 0.99 * dRunningAveRMSHeterogeneity + 0.01 * dRMSHeterogeneity;
                        dRunningAveMeanRSq = 0.99 * dRunningAveMeanRSq + 0.01 * dMeanRSq;
                        dRunningAcceptance = 0.99 * dRunningAcceptance + 0.01 * dAcceptance;
                        dRunningRMSChangeAlpha = 0.99 * dRunningRMSChangeAlpha + 0.01 * dRMSChangeAlpha;
                        dRunningJumpSize = 0.99 * dRunningJumpSize + 0.01 * dJumpSize;
                    }

                    // Sums the diagonal of Lambda per row into adMeanBeta. The summary later
                    // divides this by SavedDrawCount.
                    if (bHasBurnedIn && bSaveThisDraw) 
                    {
                        // Accumulate the diagonal of the covariance matrix
                        for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                        {
                            adMeanBeta [iVariable] += mtrxLambda [iVariable] [iVariable];
                        }
                    }

                    if (progress != null)
                    {
                        if (bSaveThisDraw) 
                        {
                            // Starts from a fresh copy of Summary each time, so the statistic
                            // lines do not pile up across iterations.
                            StatsSummary = new StringBuilder (Summary.ToString ());

                            StatsSummary.AppendLine ();
                            StatsSummary.AppendLine ("Iteration                            {0,8}", Iteration);
                            StatsSummary.AppendLine ("                      Current         Average");
                            StatsSummary.AppendLine ("Avg R-Squared        {0,8:F3}        {1,8:F3}", dMeanRSq, dRunningAveMeanRSq);
                            StatsSummary.AppendLine ("RMS Heterogeneity    {0,8:F3}        {1,8:F3}", Math.Sqrt (dRMSHeterogeneity), Math.Sqrt (dRunningAveRMSHeterogeneity));
                            StatsSummary.AppendLine ("RMS Error            {0,8:F3}        {1,8:F3}", dRMSError, dRunningAveRMSErrorAfterBurnIn);
                            StatsSummary.AppendLine ("RMS change in alpha                  {0,8:F3}", dRunningRMSChangeAlpha);
                            StatsSummary.AppendLine ("Jump Size                            {0,8:F3}", dJumpSize);
                            StatsSummary.AppendLine ("Acceptance Rate                      {0,8:F3}", dRunningAcceptance);

                            // Time statistics.
                            if (Iteration > 1) 
                            {
                                TimeSpan ElapsedTime = (DateTime.Now - StartTime);

                                // The rate counts all iterations since StartTime, and the
                                // remaining time divides the iterations left by it; e.g. 500
                                // iterations in 50 s is 10 per second, so 1500 left means 150 s.
                                double dIterPerSec = Iteration / ElapsedTime.TotalSeconds;
                                int iEstimatedSeconds = Convert.ToInt32 ((iIterations - Iteration) / dIterPerSec);

                                StatsSummary.AppendLine ();
                                StatsSummary.AppendLine ("Iterations/Sec                       {0,8:F2}", dIterPerSec);
                                StatsSummary.AppendLine ("Time Elapsed              {0,19:g}", ElapsedTime.ToHourlyTimeString());
                                StatsSummary.AppendLine ("Time Remaining            {0,19:g}", TimeSpan.FromSeconds((iIterations - Iteration) / dIterPerSec).ToHourlyTimeString());
                            }

                            progress.SetGraphStatistics (StatsSummary.ToString ());
                        }

                        // PopulationMean shows the current mean constrained beta. Otherwise the
                        // graph shows a 0.99/0.01 moving average of it, seeded on the first graph
                        // update.
                        if (Iteration % Provider.SkipGraph == 0) 
                        {
                            if (Provider.GraphData == GraphData.PopulationMean) 
                            {
                                // Indivdual graph...
                                progress.SetGraphUtilities (Iteration, adMeanConstrainedBeta, adMeanConstrainedBeta);
                            } 
                            else 
                            {
                                // Mean of Betas graph...
                                if (bFirstGraphDraw) 
                                {
                                    bFirstGraphDraw = false;
                                    adMeanConstrainedBeta.CopyTo (adGraphMeanBeta, 0);
                                } 
                                else 
                                {
                                    for (int y = 0; y < Provider.VariableCount; y++) 
                                    {
                                        adGraphMeanBeta [y] = adGraphMeanBeta [y] * 0.99 + 
                                            adMeanConstrainedBeta [y] * 0.01;
                                    }
                                }

                                progress.SetGraphUtilities (Iteration, adGraphMeanBeta, adGraphMeanBeta);
                            }
                        }

                        // Set the progress bar...
                        progress.SetStatusMessage (
                            string.Format ("Iteration {0} of {1}", Iteration, iIterations),
                            (double)Iteration / iIterations);

                        // And check to see if we need to abort the run.
                        if (progress.CheckForCancel ()) 
                        {
                            // Cancellation is polled once per iteration, after that iteration's
                            // work. Breaking out leaves Status as Canceled, so the end-of-run
                            // outputs below are skipped.
                            oRV.Status = OperationResultStatus.Canceled;
                            break;
                        }
                    }

                    // A log row every SkipPrinting iterations pairs the current values with the
                    // running acceptance and jump size.
                    if (LOGsw != null && (Iteration > 0 && Iteration % provider.SkipPrinting == 0))
                    {
                        LOGsw.WriteLine ("{0,10} {1,10:F3} {2,10:F3} {3,10:F3} {4,10:F3} {5,10:F3} {6,10:F3}",
                            Iteration, 
                            dMeanRSq, 
                            Math.Sqrt (dRMSHeterogeneity),
                            dRMSError,
                            dRMSChangeAlpha,
                            dRunningAcceptance,
                            dRunningJumpSize);
                    }

                    // The slot advances only after ComputeBetas has written into it, so the slot
                    // indexes run 0, 1, 2 in the order of saved iterations.
                    if (bHasBurnedIn && bSaveThisDraw) 
                    {
                        iCurrentDraw++;
                    }

                    // During burn-in the jump size moves 0.1% per iteration toward the target
                    // acceptance rate: accepting too often widens proposals, accepting too rarely
                    // narrows them, with a floor of 0.0001. E.g. from 0.1, 100 iterations of
                    // over-acceptance give about 0.1 × 1.001^100 ≈ 0.1105.
                    if (!bHasBurnedIn) 
                    {
                        if (dAcceptance > Provider.TargetAcceptance) 
                        {
                            dJumpSize *= 1.001;
                        }
                        
                        if (dAcceptance < Provider.TargetAcceptance) 
                        {
                            dJumpSize *= 0.999;
                        }

                        if (dJumpSize < 0.0001) 
                        {
                            dJumpSize = 0.0001;
                        }
                    }
                } 
                
                // Outputs and the summary are produced only when the run was not canceled and got
                // past burn-in.
                if (oRV.Status == OperationResultStatus.Success && bHasBurnedIn) 
                {
                    // Write out the draw file if required
                    if (Provider.SaveRandomDraws) 
                    {
                        // Per-case draws (DRA) exist only when draws were saved. The STD file
                        // needs the running sums of squares, which exist only in the other mode,
                        // hence the else.
                        if (Provider.DRA)
                        {
                            string draFile = Path.GetTempFileName();
                            dicOutputFiles["DRA"] = draFile;
                            WriteDrawFile(draFile, progress);
                        }
                    }
                    else if (provider.STD)
                    {
                        string stdFile = Path.GetTempFileName();
                        dicOutputFiles["STD"] = stdFile;
                        WriteStandardDeviationsFile(stdFile, progress);
                    }

                    if (provider.CSV)
                    {
                        string csvFile = Path.GetTempFileName();
                        dicOutputFiles["CSV"] = csvFile;
                        WritePointEstimatesFile(csvFile, progress);
                    }

                    if (LOGsw != null)
                    {
                        // Make the summary to describe the results
                        LOGsw.WriteLine ();
                        LOGsw.WriteLine ();
                        LOGsw.WriteLine ("Summary of Analysis");
                        LOGsw.WriteLine ();

                        // Compute individual means, variances and t-statistics
                        if (Provider.SaveRandomDraws) 
                        {
                            // Compute grand mean of the saved variances
                            for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                            {
                                // adMeanBeta holds a sum over the SavedDrawCount saved iterations,
                                // so dividing gives its mean.
                                adMeanBeta [iVariable] /= Provider.SavedDrawCount;
                            }

                            double[] adSumB2 = new double[Provider.VariableCount];
                            double[] adSumB = new double[Provider.VariableCount];
                            double[] adSumSumB = new double[Provider.VariableCount];
                            double[] adMeanVar = new double[Provider.VariableCount];
                            double[] adBeta = new double[Provider.VariableCount];

                            // Retrieve stored draws & compute means & variances
                            for (int iRespondent = 0; iRespondent < Provider.RespondentCount; iRespondent++) 
                            {
                                // For each case, adSumB totals that case's draws. adSumSumB and
                                // adSumB2 grow over all cases and draws to give the grand sum and
                                // the raw sum of squares, and adMeanVar adds each case's squared
                                // total over its draw count as the between-case term.
                                adSumB.InitializeZero<double> ();

                                for (int iDraw = 0; iDraw < Provider.SavedDrawCount; iDraw++) 
                                {
                                    double dTemp = 0;
                                    CumulativeDraws.Get (iRespondent, iDraw, ref dTemp, ref adBeta);

                                    for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                                    {
                                        adSumB [iVariable] += adBeta [iVariable];
                                        adSumSumB [iVariable] += adBeta [iVariable];
                                        adSumB2 [iVariable] += adBeta [iVariable] * adBeta [iVariable];
                                    }
                                }

                                for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                                {
                                    adMeanVar [iVariable] += adSumB [iVariable] * adSumB [iVariable] / Provider.SavedDrawCount;
                                }
                            }

                            LOGsw.WriteLine ("             Mean of   Mean of   t Ratio   Mean Sq   Mean Sq   F Ratio");
                            LOGsw.WriteLine ("Variable        Beta  Variance  for Mean   Between    Within   Hetero-");
                            LOGsw.WriteLine ("               Draws     Draws  of Betas     Cases     Cases   geneity");

                            // A one-way analysis of variance with cases as groups. E.g. 2 cases
                            // with draws 1, 3 and 5, 7: correction 16²/4 = 64, raw squares 84 give
                            // a total of 20, case totals 4 and 12 give 8 + 72 − 64 = 16 between,
                            // so 4 within. The mean squares are 16/1 and 4/2 = 2, so F = 8.
                            for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                            {
                                double dTemp = adSumSumB [iVariable] * adSumSumB [iVariable] / (Provider.RespondentCount * Provider.SavedDrawCount);
                                adSumB2 [iVariable] -= dTemp;
                                adMeanVar [iVariable] -= dTemp;
                                double dMeanBetween = adMeanVar [iVariable] / (Provider.RespondentCount - 1);
                                double dMeanWithin = (adSumB2 [iVariable] - adMeanVar [iVariable]) / (Provider.RespondentCount * (Provider.SavedDrawCount - 1));

                                double dMeanDraws = adSumSumB [iVariable] / (Provider.RespondentCount * Provider.SavedDrawCount);

                                // The t ratio divides the grand mean by sqrt(mean Lambda diagonal
                                // / (RespondentCount − 1)). RespondentCount and SavedDrawCount
                                // must both exceed 1 for the divisors here to be non-zero.
                                LOGsw.WriteLine ("{0,5}     {1,10:F3}{2,10:F3}{3,10:F3}{4,10:F3}{5,10:F3}{6,10:F2}", iVariable + 1,
                                    dMeanDraws, // Mean of draws
                                    adMeanBeta [iVariable], // Mean of variance draws
                                    dMeanDraws / Math.Sqrt ((adMeanBeta [iVariable]) / (Provider.RespondentCount - 1)), // T-ratio for Mean of Means
                                    dMeanBetween, // Mean square error between Cases 
                                    dMeanWithin, // Mean square error within Cases
                                    dMeanBetween / dMeanWithin); // F-ratio Heterogeneity
                            }
                        }
                        else  // Multiple Draws not saved...
                        {
                            // Compute grand mean of the saved variances
                            for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                            {
                                // Without saved draws only each case's running mean is available,
                                // so the log shows the mean over cases of these means next to the
                                // mean Lambda diagonal.
                                adMeanBeta [iVariable] /= Provider.SavedDrawCount;
                            }

                            // Keep a running sum of the average betas of each respondent
                            double[] adSumBeta = new double[Provider.VariableCount];

                            for (int iRespondent = 0; iRespondent < Provider.RespondentCount; iRespondent++) 
                            {
                                double dMCS = 0;
                                double[] adSumB = new double[Provider.VariableCount];
                                double[] adSumB2 = new double[Provider.VariableCount];

                                // GetAverage fills the case's mean betas and mean squares, and
                                // puts the value the point-estimates file writes as R-squared into
                                // dMCS; only the means are used here.
                                CumulativeBetas.GetAverage (iRespondent, ref dMCS, ref adSumB, ref adSumB2);

                                for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                                {
                                    adSumBeta [iVariable] += adSumB [iVariable];
                                }
                            }

                            for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                            {
                                adSumBeta [iVariable] /= Provider.RespondentCount;
                            }

                            LOGsw.WriteLine ("             Mean of   Mean of");
                            LOGsw.WriteLine ("Variable        Beta  Variance");

                            for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                            {
                                LOGsw.WriteLine ("{0,5}     {1,10:F3}{2,10:F3}", iVariable + 1, adSumBeta [iVariable], adMeanBeta [iVariable]);
                            }
                        }

                        // Now make a list showing number of respondents with t >= 1.96
                        double[] PctGT196 = ComputeCaseTRatios (progress);

                        // Must run after the draws or sums are complete; it reports, per variable,
                        // the share of cases whose own draws give |mean / sd| above 1.96.
                        LOGsw.WriteLine ();
                        LOGsw.WriteLine ("Variable      % of respondents with t-ratio for beta absolute value > 1.96");

                        // List the percentage for each variable
                        for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                        {
                            LOGsw.WriteLine ("{0,4}      {1,8:F1}", iVariable + 1, PctGT196 [iVariable] * 100);
                        }
                    }
                } // End finishing estimation.

                // After a normal finish the for loop leaves Iteration at iIterations + 1, so one
                // is subtracted; after a cancel break, Iteration is the last iteration run, so
                // nothing is subtracted.
                if (Iteration > 0 && LOGsw != null) 
                {
                    LOGsw.WriteLine ();

                    TimeSpan ElapsedTime = (DateTime.Now - StartTime);

                    // Runs under an hour report minutes and seconds; longer runs report whole
                    // hours and the minutes component.
                    if (ElapsedTime.TotalHours > 1) 
                    {
                        LOGsw.WriteLine ("This session did {0} iterations in {1} hours, {2} minutes.",
                            Iteration - (oRV.Status == OperationResultStatus.Success? 1 : 0), 
                            Math.Floor (ElapsedTime.TotalHours),
                            ElapsedTime.Minutes);
                    } 
                    else 
                    {
                        LOGsw.WriteLine ("This session did {0} iterations in {1} minutes, {2} seconds.",
                            Iteration - (oRV.Status == OperationResultStatus.Success ? 1 : 0),
                            ElapsedTime.Minutes,
                            ElapsedTime.Seconds);
                    }
                }
                
                // Done!
                if (progress != null) 
                {
                    progress.SetStatusMessage ("Finished", 1);
                    progress.Finished (oRV.Status);
                }

                // Only a successful run returns the statistics text. A failure leaves the error
                // message set in the catch block, and a canceled run leaves strResults unchanged.
                if (oRV.Status == OperationResultStatus.Success) 
                {
                    strResults = StatsSummary.ToString ();
                }
            } 
            catch (Exception e) 
            {
                // Any exception, including the sigma and constraint exceptions thrown by the
                // helpers, ends the run with Failure; file paths already added to dicOutputFiles
                // stay there.
                strResults = "Error: " + e.Message;
                oRV.Status = OperationResultStatus.Failure;
                if (progress != null) 
                {
                    progress.SetStatusMessage (strResults, 0);
                    progress.Finished (oRV.Status);
                }
            }
            finally 
            {
                // Final cleanup.
                if (ALPsw != null) 
                {
                    // These closes run on success, cancel and failure alike; the PRC, DRA, STD and
                    // CSV writers are scoped by using blocks instead.
                    ALPsw.Close ();
                }

                if (COVsw != null) 
                {
                    COVsw.Close ();
                }

                if (LOGsw != null) 
                {
                    LOGsw.Close ();
                }
            }

            return oRV;
        }

        /// <summary>
        /// Sets the sizes and allocates the per-run stores and scratch buffers; it must run first,
        /// because the other initializers use iNumCovariates and mtrxLambda.
        /// </summary>
        private void Initialize ()
        {
            // Without covariates there is one implicit covariate, so Theta has one row and every
            // case without demographics gets z = [1].
            iNumCovariates = Provider.UseCovariates ? Provider.CovariateCount : 1;
            iVariablesByCovariates = Provider.VariableCount * iNumCovariates;

            this.CurrentBetas = BRASATEC.Analysis.HbReg.Engine.CurrentBetas.Create (Provider.RespondentCount, iNumCovariates, Provider.VariableCount);

            // Allocate members to save estimated betas for each respondent
            if (Provider.SaveRandomDraws) 
            {
                CumulativeDraws = BRASATEC.Analysis.HbReg.Engine.CumulativeDraws.Create(Provider.RespondentCount, Provider.SavedDrawCount, Provider.VariableCount);
            } 
            else 
            {
                CumulativeBetas = BRASATEC.Analysis.HbReg.Engine.CumulativeBetas.Create(Provider.RespondentCount, Provider.VariableCount);
            }

            // Normal sampler driven by the uniform random number generator
            oMVNormals = new BoxMullerNormalSampler (rand, 500);

            // Sigma starts at 1, so the first sweep scores squared error at unit variance.
            dSigma = 1;

            // Starting jump size; burn-in tunes it from here.
            dJumpSize = 0.1;

            // Allocate and initialize variables       
            mtrxLambda = MatrixExtensions.AllocateMatrix<double> (Provider.VariableCount);
            mtrxLambdaInverse = MatrixExtensions.AllocateMatrix<double>(Provider.VariableCount);

            adSumBeta = new double[Provider.VariableCount];
            adMeanConstrainedBeta = new double[Provider.VariableCount];

            // Construct helper members for ComputeBetas.
            ComputeBetasMembers.mtrxCovariances = MatrixExtensions.AllocateMatrix<double>(Provider.VariableCount);
            // Sized for iNumCovariates; CurrentBetas.Get fills it with the case's covariates.
            ComputeBetasMembers.adZ = new double[iNumCovariates];
            ComputeBetasMembers.adBeta = new double[Provider.VariableCount];
            ComputeBetasMembers.adNewBeta = new double[Provider.VariableCount];
            ComputeBetasMembers.adBetaDelta = new double[Provider.VariableCount];
            ComputeBetasMembers.adConstrainedBeta = new double[Provider.VariableCount];
            ComputeBetasMembers.adConstrainedNewBeta = new double[Provider.VariableCount];
            ComputeBetasMembers.adSumBeta = new double[Provider.VariableCount];
            ComputeBetasMembers.adSumBeta2 = new double[Provider.VariableCount];

            // Construct helper members for ComputeDensity
            ComputeDensityMembers.adTemp = new double[Provider.VariableCount];

            // Construct helper members for ComputeLambda.
            ComputeLambdaMembers.mtrxCovariances = MatrixExtensions.AllocateMatrix<double> (Provider.VariableCount);
            ComputeLambdaMembers.adTemp = new double[Provider.VariableCount];
        }

        // Compute the prior covariance matrix, either custom or auto
        private void InitializePriorCovarianceMatrix ()
        {
            // A custom matrix is copied as given. The scaling loop below walks VariableCount rows
            // and columns, so the custom matrix is expected to be VariableCount square.
            if (Provider.CustomPriorCovarianceMatrix) 
            {
                double[,] adMTX = Provider.PriorCovarianceMatrixInfo.GetPriorCovarianceMatrix ();
                mtrxPriorCovariance = MatrixExtensions.AllocateMatrix<double> (adMTX.RowCount<double>());

                for (int row = 0; row < adMTX.RowCount<double>(); row++)
                {
                    for (int col = 0; col < adMTX.ColumnCount<double>(); col++) 
                    {
                        mtrxPriorCovariance [row] [col] = adMTX [row, col];
                    }
                }
            }
            else  // can't use custom prior-covar matrix...
            {	
                // Default prior: variables in a group of two or more share covariance
                // PriorVariance, with twice that on the diagonal, and single variables get
                // PriorVariance alone. E.g. groups 3, 1 with PriorVariance 1 give a 3 by 3 block
                // of 2 on the diagonal and 1 elsewhere, then 1 at [3][3], with zeros between
                // groups.
                mtrxPriorCovariance = MatrixExtensions.AllocateMatrix<double> (Provider.VariableCount);

                // make the grouping "visible" to compute intra-covariance factors
                int[] groups = Provider.VariableGroups.ToArray ();

                // col is the first column of the current group and advances by the group size, so
                // the group sizes must add up to VariableCount.
                int col = 0;

                // Iterate over groups
                for (int group = 0; group < groups.Length; group++) 
                {
                    if (groups [group] > 1) 
                    {
                        // Iterate over variables in the group
                        for (int sub_col = 0; sub_col < groups [group]; sub_col++) 
                        {
                            // Iterate over upper triangular matrix within region of 
                            // variables in the group
                            for (int sub_row = sub_col; sub_row < groups [group]; sub_row++) 
                            {
                                // Only the upper triangle is visited; each off-diagonal value is
                                // mirrored to keep the matrix symmetric.
                                if (sub_row == sub_col) 
                                {
                                    mtrxPriorCovariance [col + sub_col] [col + sub_row] = Provider.PriorVariance * 2;
                                    continue;
                                }

                                mtrxPriorCovariance [col + sub_col] [col + sub_row] = Provider.PriorVariance;
                                mtrxPriorCovariance [col + sub_row] [col + sub_col] = mtrxPriorCovariance [col + sub_col] [col + sub_row];
                            }
                        }

                        col += groups [group];
                    } 
                    else 
                    {
                        // Diagonal entry.  Off diagonal entries are zero.
                        mtrxPriorCovariance [col] [col] = Provider.PriorVariance;

                        col++;
                    }
                }
            }

            // Every entry is multiplied by VariableCount plus PriorDegreesOfFreedom, making it the
            // scale of the inverse-Wishart prior that ComputeLambda uses; e.g. 4 variables and 5
            // degrees of freedom multiply by 9.
            for (int row = 0; row < Provider.VariableCount; row++)
            {
                for (int col = 0; col < Provider.VariableCount; col++) 
                {
                    mtrxPriorCovariance [row] [col] *= Provider.VariableCount + Provider.PriorDegreesOfFreedom;
                }
            }
        }

        /// <summary>
        /// Sets a diagonal prior of variance 100 on each stacked Theta element, so its inverse is
        /// 0.01 on the diagonal, and allocates Theta, Z'Z and the Theta scratch buffers.
        /// </summary>
        private void InitializeTheta() 
        {
            // Compute covariance across covariates for Thetas...
            double[][] ThetaVariances = MatrixExtensions.AllocateMatrix<double> (iVariablesByCovariates);

            // No custom prior covariance matrix for this data set; use straight diagonal matrix.
            for (int idx = 0; idx < iVariablesByCovariates; idx++) 
            {
                ThetaVariances [idx] [idx] = 100;
            }

            mtrxPriorThetaVariancesInverse = LinearAlgebra.Inverse (ThetaVariances);

            // Allocate Z'Z; it is computed up front in InitializeBetas, since Z doesn't change
            mtrxZpZ = MatrixExtensions.AllocateMatrix<double> (iNumCovariates);

            // Allocate space for other members..
            adZTheta = new double[Provider.VariableCount];
            // Rows are covariates and columns are variables; ComputeThetaWithCovariates fills it
            // covariate by covariate from the stacked draw.
            mtrxTheta = MatrixExtensions.AllocateMatrix<double>(iNumCovariates, Provider.VariableCount);

            // Construct helper members for ComputeTheta.
            ComputeThetaMembers.adBetas = new double[Provider.VariableCount];
            ComputeThetaMembers.adZ = new double[iNumCovariates];
            ComputeThetaMembers.mtrxV = MatrixExtensions.AllocateMatrix<double> (iVariablesByCovariates);
            ComputeThetaMembers.adSumZpLambdaInvBStar = new double[Provider.VariableCount * iNumCovariates];
            ComputeThetaMembers.adLambdaInvBeta = new double[Provider.VariableCount];
            ComputeThetaMembers.adU = new double[Provider.VariableCount * iNumCovariates];
            ComputeThetaMembers.adTheta = new double[Provider.VariableCount * iNumCovariates];

            // Construct helper members for ComputeLambda.
            ComputeLambdaMembers.adZ = new double[iNumCovariates];
        }

        /// <summary>
        /// Sets Lambda to VariableCount times the identity with a matching inverse, builds Z'Z,
        /// counts the observation rows, and gives every case the same constrained starting beta
        /// built from zeros.
        /// </summary>
        private void InitializeBetas() 
        {
            // Initialize mtrxLambda as conceptually an identity matrix
            // Initial estimate of covariances is identity matrix of dimension between people.
            mtrxLambda.InitializeZero<double> ();

            // Lambda and its inverse must stay inverses of each other; e.g. with 4 variables the
            // diagonals are 4 and 0.25.
            for (int idx = 0; idx < Provider.VariableCount; idx++) 
            {
                mtrxLambda [idx] [idx] = Provider.VariableCount;
                mtrxLambdaInverse [idx] [idx] = 1.0 / Provider.VariableCount;
            }

            // Compute Z'Z, do it up front, since Z doesn't change
            mtrxZpZ.InitializeZero<double>();

            // Demographics...
            double[] adZ = null;

            // Parameter estimates
            double[] adCurrentParameter = new double[Provider.VariableCount];

            // Constrained parameter estimates
            double[] adConstrainedParameter = new double[Provider.VariableCount];
            // The constrained copy of the all-zero start is what CurrentBetas stores for every
            // case.
            this.Constrain (adCurrentParameter, ref adConstrainedParameter);

            iTotalTasks = 0;
            for (int resp = 0; resp < Provider.RespondentCount; resp++)
            {
                // Demographic data
                BuildRespondent respondent = Provider.GetRespondent (resp);

                // A case with no demographics uses z = [1] and adds 1 only to the [0][0] entry. A
                // case with demographics must supply at least iNumCovariates values for the outer
                // product.
                if (respondent.Demographics == null || respondent.Demographics.Length == 0) 
                {
                    adZ = new double [1] { 1 };

                    // z * z^T
                    mtrxZpZ [0][0]++;
                } 
                else 
                {
                    // Demographics
                    adZ = respondent.Demographics;

                    // z * z^T
                    for (int row = 0; row < iNumCovariates; row++) 
                    {
                        for (int col = 0; col < iNumCovariates; col++) 
                        {
                            // Adds z times z transpose, e.g. z = [1, 2] adds [[1, 2], [2, 4]]. The
                            // local dSumSq below shadows the field and receives the R-squared that
                            // ComputeCorrelation returns, which is 0 for the all-zero start.
                            mtrxZpZ [row] [col] += adZ [row] * adZ [col];
                        }
                    }
                }

                // Each row of data (independent or explanatory variables) 
                // represents one trial, so sum those up to get observations.
                iTotalTasks += respondent.X.RowCount<double> ();

                // Establish current betas.
                double dSumSq = this.ComputeCorrelation (respondent.X, respondent.Y, adConstrainedParameter);

                // Saved estimate of beta
                this.CurrentBetas.Set (resp, dSumSq, adZ, adConstrainedParameter);

                // Passes the starting zero vector to CumulativeBetas with R-squared 0; with saved
                // draws nothing is recorded until the first saved iteration.
                if (!Provider.SaveRandomDraws) 
                {
                    // Put beta into current array
                    CumulativeBetas.Add (resp, 0, adCurrentParameter, true);
                }
            }
        }

        // Do parameter estimate for each respondent
        private void ComputeBetas (bool bSaveThisDraw) 
        {
            // Residual sums for the current and proposed betas, written by ComputeProbability
            // through ref for each case.
            double dSumSqOld = 0;
            double dSumSqNew = 0;
            // The accumulators are reset at the start, so dAcceptance, dMeanRSq, dSumSq, adSumBeta
            // and adMeanConstrainedBeta describe this sweep only.
            dAcceptance = 0;
            dMeanRSq = 0;
            dSumSq = 0;

            adSumBeta.InitializeZero<double>();
            adMeanConstrainedBeta.InitializeZero<double>();

            // Matrix of jump sizes for Metropolis routine...
            for (int row = 0; row < Provider.VariableCount; row++)
            {
                for (int col = 0; col < Provider.VariableCount; col++) 
                {
                    // The proposal covariance is the jump size times Lambda, so steps follow the
                    // population's spread; e.g. a Lambda diagonal of 4 with jump 0.1 gives a step
                    // variance of 0.4.
                    ComputeBetasMembers.mtrxCovariances [row] [col] = 
                        dJumpSize * mtrxLambda [row] [col];
                }
            }

            // Replaced by its Cholesky factor so that DrawNormalVector can turn independent
            // normals into a correlated step.
            ComputeBetasMembers.mtrxCovariances = LinearAlgebra.Cholesky (ComputeBetasMembers.mtrxCovariances);

            // Create a sigma-squared variable, so we don't compute it over and over
            // in the (frequently called) compute_probability method.
            double dSigmaM2 = 1 / (dSigma * dSigma);

            // Do an estimate for each respondent
            for (int resp = 0; resp < Provider.RespondentCount; resp++)
            {
                // Demographic data.
                BuildRespondent respondent = Provider.GetRespondent (resp);
                // Filled with the R-squared stored with the case's current beta; it is kept if the
                // proposal is rejected.
                double dPriorRSq = 0;

                this.CurrentBetas.Get (resp, ref dPriorRSq, ref ComputeBetasMembers.adZ, ref ComputeBetasMembers.adBeta);

                // Compute Z*Theta and save it away...
                adZTheta.InitializeZero<double>();

                // This is z * theta...
                for (int iCovariate = 0; iCovariate < iNumCovariates; iCovariate++) 
                {
                    for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                    {
                        // Builds z times Theta, the case's prior mean; e.g. z = [1, 2] with Theta
                        // rows [1, 0] and [0.5, 1] gives [2, 2].
                        adZTheta [iVariable] += ComputeBetasMembers.adZ [iCovariate] * mtrxTheta [iCovariate] [iVariable];
                    }
                }

                // One correlated normal step per case from the factor built above; the proposal is
                // the current beta plus this step.
                oMVNormals.DrawNormalVector (ComputeBetasMembers.mtrxCovariances, ref ComputeBetasMembers.adBetaDelta);

                for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                {
                    ComputeBetasMembers.adNewBeta [iVariable] = ComputeBetasMembers.adBeta [iVariable] + ComputeBetasMembers.adBetaDelta [iVariable];
                }

                // Compute constraints...
                this.Constrain (ComputeBetasMembers.adBeta, ref ComputeBetasMembers.adConstrainedBeta);
                // The fit is scored with constrained betas while the prior density uses the
                // unconstrained ones, so the chain moves over unconstrained values and only the
                // predictions respect the constraints.
                this.Constrain (ComputeBetasMembers.adNewBeta, ref ComputeBetasMembers.adConstrainedNewBeta);

                // Probability of current utilities
                double dProbability = this.ComputeProbability (respondent.X, respondent.Y, ComputeBetasMembers.adConstrainedBeta, dSigmaM2, ref dSumSqOld);

                // For heterogeneity, use unconstrained utilities
                double dDensity = this.ComputeDensity (ComputeBetasMembers.adBeta);

                // R-squared of new utilities
                double dNewRSq = this.ComputeCorrelation (respondent.X, respondent.Y, ComputeBetasMembers.adConstrainedNewBeta);

                //Probability of new utilities
                double dNewProbability = ComputeProbability (respondent.X, respondent.Y, ComputeBetasMembers.adConstrainedNewBeta, dSigmaM2, ref dSumSqNew);

                // For heterogeneity, use unconstrained utilities
                double dNewDensity = this.ComputeDensity (ComputeBetasMembers.adNewBeta);

                double dRSq = dPriorRSq;
                double dSumSqErr = dSumSqOld;
                // Acceptance ratio from the log scores: exp of the new minus the old log
                // likelihood plus log density. E.g. a new total 0.7 higher gives about 2.01 and is
                // always accepted; a total 0.7 lower gives about 0.50 and is accepted about half
                // the time.
                double dModels = Math.Exp (dNewProbability + dNewDensity - (dProbability + dDensity));

                // Get a uniform random number...
                if (rand.NextDouble (1) <= dModels) 
                {
                    // Update statistics
                    dAcceptance += 1;
                    // On acceptance the case takes the proposal's R-squared and squared error;
                    // otherwise the values stored for the current beta stay.
                    dRSq = dNewRSq;
                    dSumSqErr = dSumSqNew;

                    // Update acceptance for with new Beta
                    ComputeBetasMembers.adNewBeta.CopyTo (ComputeBetasMembers.adBeta, 0);

                    // Our constrained beta is now the new ones...
                    ComputeBetasMembers.adConstrainedNewBeta.CopyTo (ComputeBetasMembers.adConstrainedBeta, 0);

                    // CurrentBetas stores the unconstrained beta; constraints are applied again
                    // each time the beta is scored.
                    this.CurrentBetas.Set (resp, dRSq, ComputeBetasMembers.adZ, ComputeBetasMembers.adBeta);
                }

                // Update statistics 
                dSumSq += dSumSqErr;
                dMeanRSq += dRSq;

                for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                {
                    // adSumBeta (unconstrained) feeds the Theta draw; adMeanConstrainedBeta feeds
                    // the graph.
                    adSumBeta [iVariable] += ComputeBetasMembers.adBeta [iVariable];
                    adMeanConstrainedBeta [iVariable] += ComputeBetasMembers.adConstrainedBeta [iVariable];
                }

                // Save the constrained betas for each respondent and draw.  Constrained 
                // beta's are only needed for output files, so cumulative draws for them are only
                // needed for those cases.
                if (bSaveThisDraw) 
                {
                    // Only saved post-burn-in sweeps record anything. The slot is iCurrentDraw,
                    // which Estimate advances after the sweep.
                    if (Provider.SaveRandomDraws) 
                    {
                        this.CumulativeDraws.Set (resp, iCurrentDraw, dRSq, ComputeBetasMembers.adConstrainedBeta);
                    } 
                    else 
                    {
                        // Add to running sums
                        CumulativeBetas.Add (resp, dRSq, ComputeBetasMembers.adConstrainedBeta, false);
                    }
                }
            }

            // E.g. 150 acceptances over 200 cases gives 0.75, which burn-in compares against
            // TargetAcceptance.
            dAcceptance /= Provider.RespondentCount;

            for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
            {
                adMeanConstrainedBeta [iVariable] /= Provider.RespondentCount;
            }

            dMeanRSq /= Provider.RespondentCount;
        }

        // Compute the squared correlation between the observed values and the predicted
        // "fit" of the model.
        //
        // Each row in aadX is one observation of the respondent.
        //
        // adBeta is only for one respondent.
        private double ComputeCorrelation (double[][] aadX, double[] adY, double[] adBeta) 
        {
            // Returns the squared Pearson correlation between X times beta and Y using population
            // moments, or 0 when either has zero variance. E.g. predictions 1, 2, 3 against Y of
            // 2, 4, 6 give covariance 4/3 and variances 2/3 and 8/3, so (16/9) / (16/9) = 1.
            int iRows = aadX.RowCount<double> ();

            // Multiply X by Beta
            ComputeCorrelationMembers.adXBeta = LinearAlgebra.Multiply(aadX, adBeta);

            // Compute:
            // Sum X'*Beta
            // Sum Y
            // Sum (X'*Beta)^2
            // Sum Y^2
            // Sum (X'*Beta)*Y
            double dSumXBeta = ComputeCorrelationMembers.adXBeta.Sum();
            double dSumY = adY.Sum();
            double dSumXBetaSqrd = ComputeCorrelationMembers.adXBeta.Select<double, double>(x => x * x).Sum();
            double dSumYSqrd = adY.Select<double, double>(y => y * y).Sum();
            double dSumXBetaXY = ComputeCorrelationMembers.adXBeta.Select<double, double>((x, i) => x * adY[i]).Sum();

            // convert to means instead of sums
            dSumXBeta /= iRows;
            dSumY /= iRows;
            dSumXBetaXY /= iRows;
            dSumXBetaSqrd /= iRows;
            dSumYSqrd /= iRows;

            // Subtracting the products of the means turns the raw second moments into a covariance
            // and two variances.
            dSumXBetaXY -= dSumXBeta * dSumY;
            dSumXBetaSqrd -= dSumXBeta * dSumXBeta;
            dSumYSqrd -= dSumY * dSumY;

            // A constant prediction, such as the all-zero start, has zero variance, so the result
            // is 0 instead of a division by zero.
            if (dSumXBetaSqrd == 0 || dSumYSqrd == 0) 
            {
                return 0;
            }

            return dSumXBetaXY * dSumXBetaXY / (dSumXBetaSqrd * dSumYSqrd);
        }

        // Compute probability values for all respondents' data and the
        // estimated vector beta
        //
        // This function is responsible for much of the computation preformance of the Estimator.
        //
        // Optimize at the source, not the caller, to further streamline.
        private double ComputeProbability (double[][] aadX, double[] adY, double[] adBeta, double dSigmaM2, ref double dSumSq)
        {
            // Returns the Gaussian log likelihood up to a constant, −0.5 × squared error / sigma²,
            // and passes the squared error back through the ref parameter, which shadows the field
            // of the same name. E.g. residuals 1 and −1 with sigma 1 give a squared error of 2 and
            // return −1.
            ComputeCorrelationMembers.adXBeta = LinearAlgebra.Multiply (aadX, adBeta);

            dSumSq = adY.Select<double, double>((y, i) => (y - ComputeCorrelationMembers.adXBeta[i]) * (y - ComputeCorrelationMembers.adXBeta[i])).Sum();

            return -0.5 * dSumSq * dSigmaM2;
        }

        // Compute density values of estimated utilities given Theta matrix
        // 
        // Optimize at the source, not the caller, to further streamline.
        private double ComputeDensity (double[] adBeta) 
        {
            // Make Beta into a temporary array...
            adBeta.CopyTo (ComputeDensityMembers.adTemp, 0);

            // Subtract Theta...
            for (int idx = 0; idx < Provider.VariableCount; idx++) 
            {
                ComputeDensityMembers.adTemp[idx] -= adZTheta [idx];
            }

            // Returns −0.5 times the quadratic form (beta − zTheta)' Lambda⁻¹ (beta − zTheta), the
            // log normal prior density up to a constant; adZTheta must already hold this case's z
            // times Theta. E.g. a difference of [1, 2] with an identity inverse gives 5 and
            // returns −2.5.
            double dTotal = 0;

            double dValue = 0;
            double[] adInverseRow = null;

            for (int row = 0; row < Provider.VariableCount; row++) 
            {
                // Get next row of the inverse...
                dValue = ComputeDensityMembers.adTemp[row];
                adInverseRow = mtrxLambdaInverse[row];

                for (int col = 0; col < Provider.VariableCount; col++) 
                {
                    dTotal += dValue * ComputeDensityMembers.adTemp[col] * adInverseRow[col];
                }
            }

            return (dTotal / -2.0);
        }

        // Computes the inverse of the covariance matrix using the wishart and the conditional
        // distribution.  This is a critical section of the code and is vital to the recovery
        // of the truth when there are too few observations.
        private void ComputeLambda() 
        {
            // Copy the prior covariance matrix
            ComputeLambdaMembers.mtrxCovariances = mtrxPriorCovariance.Copy<double>();

            // Accumulate matrix t(Beta-Theta)(Beta-Theta)
            double dValue = 0;
            // Builds the prior scale plus the scatter of each case's beta minus z Theta, inverts
            // it, and draws the inverse of Lambda as a sum of outer products of correlated normals
            // (a Wishart draw), then inverts that to get Lambda.
            double[] adUpperDiagonal = null;

            for (int resp = 0; resp < Provider.RespondentCount; resp++)
            {
                // get our current beta and Z (z1,z2)
                this.CurrentBetas.Get (resp, ref ComputeLambdaMembers.adZ, ref ComputeLambdaMembers.adTemp);

                for (int iCovariate = 0; iCovariate < iNumCovariates; iCovariate++) 
                {
                    // this subtracts theta from beta
                    dValue = ComputeLambdaMembers.adZ[iCovariate];
                    adUpperDiagonal = mtrxTheta[iCovariate];

                    for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                    {
                        // Turns the case's beta into its deviation from z Theta, using the Theta
                        // from the previous sweep.
                        ComputeLambdaMembers.adTemp[iVariable] -= dValue * adUpperDiagonal[iVariable];
                    }
                }

                for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                {
                    // t(Beta-Theta) * (Beta-Theta)
                    dValue = ComputeLambdaMembers.adTemp[iVariable];
                    adUpperDiagonal = ComputeLambdaMembers.mtrxCovariances [iVariable];

                    for (int col = 0; col < Provider.VariableCount; col++) 
                    {
                        // Adds the outer product of the deviation, filling the whole matrix rather
                        // than one triangle.
                        adUpperDiagonal[col] += dValue * ComputeLambdaMembers.adTemp[col];
                    }
                }
            }

            // Invert the accumulated scatter matrix...
            ComputeLambdaMembers.mtrxCovariances = LinearAlgebra.Inverse (ComputeLambdaMembers.mtrxCovariances);

            // Compute the cholesky decomposition
            ComputeLambdaMembers.mtrxCovariances = LinearAlgebra.Cholesky (ComputeLambdaMembers.mtrxCovariances);

            // Zero out the running sum of inverse correlation matrix...
            mtrxLambdaInverse.InitializeZero<double> ();

            // Add new correlation matrix into Lambda inverse...
            for (int row = 0; row < Provider.RespondentCount + Provider.VariableCount + Provider.PriorDegreesOfFreedom; row++)
            {
                // Draw a normal vector that covaries according to the Cholesky factor.
                oMVNormals.DrawNormalVector (ComputeLambdaMembers.mtrxCovariances, ref ComputeLambdaMembers.adTemp);

                // Accumulate the outer product of the draw into Lambda inverse.
                for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                {
                    // Each of the RespondentCount + VariableCount + PriorDegreesOfFreedom draws
                    // adds its outer product; e.g. 200 cases, 4 variables and 5 prior degrees of
                    // freedom give 209 draws, the Wishart degrees of freedom.
                    dValue = ComputeLambdaMembers.adTemp [iVariable];
                    adUpperDiagonal = mtrxLambdaInverse [iVariable];

                    for (int col = 0; col < Provider.VariableCount; col++) 
                    {
                        adUpperDiagonal [col] += dValue * ComputeLambdaMembers.adTemp [col];
                    }
                }
            }

            // Invert to get Lambda itself...
            mtrxLambda = LinearAlgebra.Inverse (mtrxLambdaInverse);
        }

        // 
        // Method to compute the Theta matrix, this version is called when covariates are not in use.
        // 
        private void ComputeTheta() 
        {
            // Add the prior theta inverse variances matrix and Lambda to get theta V inverse
            for (int row = 0; row < Provider.VariableCount; row++) 
            {
                // Posterior precision of Theta is RespondentCount copies of Lambda inverse plus
                // the prior precision; e.g. a Lambda inverse diagonal of 0.25 with 200 cases and a
                // prior of 0.01 gives 50.01.
                for (int col = 0; col < Provider.VariableCount; col++) 
                {
                    ComputeThetaMembers.mtrxV [row] [col] = 
                        mtrxLambdaInverse [row] [col] * 
                        Provider.RespondentCount + 
                        mtrxPriorThetaVariancesInverse [row] [col];
                }
            }

            // invert to get V
            ComputeThetaMembers.mtrxV = LinearAlgebra.Inverse (ComputeThetaMembers.mtrxV);

            // pre-multiply by SumBeta
            ComputeThetaMembers.adLambdaInvBeta = LinearAlgebra.Multiply (mtrxLambdaInverse, adSumBeta);
            // The posterior mean is V times Lambda inverse times the sum of betas; with the weak
            // 0.01 prior this lies close to the average beta over cases.
            ComputeThetaMembers.adU = LinearAlgebra.Multiply (ComputeThetaMembers.mtrxV, ComputeThetaMembers.adLambdaInvBeta);

            // compute Cholesky decomposition...
            ComputeThetaMembers.mtrxV = LinearAlgebra.Cholesky (ComputeThetaMembers.mtrxV);

            // generate normally-distributed random variates as new Theta
            // is based upon END results from running all respondents.
            oMVNormals.DrawNormalVector (ComputeThetaMembers.adU, ComputeThetaMembers.mtrxV, ref ComputeThetaMembers.adTheta);

            // The draw fills Theta's only row; with covariates off, adTheta has exactly
            // VariableCount entries.
            for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
            {
                mtrxTheta [0] [iVariable] = ComputeThetaMembers.adTheta [iVariable];
            }
        }

        //
        // Method to compute the Theta matrix, this version is called when covariates *are* in use.
        // 
        private void ComputeThetaWithCovariates() 
        {
            // The precision is Z'Z ⊗ Lambda⁻¹ plus the prior precision, the stacked form of
            // summing z z' ⊗ Lambda⁻¹ over cases; it is iVariablesByCovariates square, e.g. 6 by 6
            // for 2 covariates and 3 variables.
            ComputeThetaMembers.mtrxV = LinearAlgebra.Kronecker (mtrxZpZ, mtrxLambdaInverse);

            // Add the prior theta inverse variances matrix to get theta V inverse
            for (int row = 0; row < iVariablesByCovariates; row++) 
            {
                for (int col = 0; col < iVariablesByCovariates; col++) 
                {
                    ComputeThetaMembers.mtrxV [row] [col] += mtrxPriorThetaVariancesInverse [row] [col];
                }
            }

            // Invert to get V
            ComputeThetaMembers.mtrxV = LinearAlgebra.Inverse (ComputeThetaMembers.mtrxV);

            // Pre-multiply...
            ComputeThetaMembers.adSumZpLambdaInvBStar.InitializeZero<double> ();

            for (int resp = 0; resp < Provider.RespondentCount; resp++) 
            {
                this.CurrentBetas.Get (resp, ref ComputeThetaMembers.adZ, ref ComputeThetaMembers.adBetas);

                ComputeThetaMembers.adLambdaInvBeta = LinearAlgebra.Multiply (mtrxLambdaInverse, ComputeThetaMembers.adBetas);
                // z ⊗ Lambda⁻¹ beta repeats the vector once per covariate, scaled by that
                // covariate; e.g. z = [1, 2] with Lambda⁻¹ beta = [a, b] gives [a, b, 2a, 2b], the
                // same order as the Kronecker product above.
                ComputeThetaMembers.adZpLambdaInvBeta = LinearAlgebra.Kronecker (ComputeThetaMembers.adZ, ComputeThetaMembers.adLambdaInvBeta);

                for (int iVariable = 0; iVariable < iVariablesByCovariates; iVariable++) 
                {
                    ComputeThetaMembers.adSumZpLambdaInvBStar [iVariable] += ComputeThetaMembers.adZpLambdaInvBeta [iVariable];
                }
            }

            ComputeThetaMembers.adU = LinearAlgebra.Multiply (ComputeThetaMembers.mtrxV, ComputeThetaMembers.adSumZpLambdaInvBStar);

            // Compute Cholesky decomposition...
            ComputeThetaMembers.mtrxV = LinearAlgebra.Cholesky (ComputeThetaMembers.mtrxV);

            // generate normally-distributed random variates as new Theta
            // is based upon END results from running all respondents
            oMVNormals.DrawNormalVector (ComputeThetaMembers.adU, ComputeThetaMembers.mtrxV, ref ComputeThetaMembers.adTheta);

            // Unstacks covariate by covariate: entries 0 to VariableCount − 1 go to row 0, the
            // next VariableCount entries to row 1, and so on.
            int Counter = 0;

            for (int iCovariate = 0; iCovariate < iNumCovariates; iCovariate++) 
            {
                for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                {
                    mtrxTheta [iCovariate] [iVariable] = ComputeThetaMembers.adTheta [Counter++];
                }
            }
        }

        // Let sigma vary to accommodate errors.
        private void ComputeSigma () 
        {
            // Draws sigma given the residuals. Each of iTotalTasks standard normals is divided by
            // the RMS error, and sigma is one over the root mean of their squares, which lands
            // near the RMS error. E.g. with an RMS of 2 the squares average about 0.25, so sigma
            // comes out near 1 / 0.5 = 2.
            double dTemp = 0;

            // Compute the root-mean-square error.
            if (dSumSq > 0) 
            {
                dTemp = Math.Sqrt (dSumSq / iTotalTasks);
            }

            double dWeight = 0;

            // compute weighted sum of squared deviations from normally-distributed random variates.
            for (int j = 0; j < iTotalTasks; j++)
            {
                double dVariate = oMVNormals.DrawNormal () / dTemp;
                dWeight += dVariate * dVariate;
            }

            dSigma = 1 / Math.Sqrt (dWeight / iTotalTasks);

            // A zero sigma would make 1 / sigma² infinite in the next ComputeBetas, so the run
            // stops with an exception that Estimate reports as a failure.
            if (dSigma == 0.0) 
            {
                throw new Exception ("The current estimate of sigma is zero.");
            }
        }

        // Constrain utilities as part of estimation if requested.
        private void Constrain
        (
            double[] adUtilities, 
            ref double[] adConstrainedUtilities
        ) 
        {
            // So we don't overwrite numbers that we're computing on...
            adUtilities.CopyTo (adConstrainedUtilities, 0);

            // Return if there are no constraints...
            if (Provider.Constraints == null || Provider.Constraints.Length == 0) 
            {
                return;
            }

            // Builds the column-to-group map only once; later calls reuse it.
            if (lstFirstColumnInGroup.Count == 0) 
            {
                this.ComputeFirstColumnInGroup();
            }

            // Each adjustment leaves a gap of 0.0001, so a corrected pair ends up strictly ordered
            // and does not trigger again on the next pass.
            double dDifference = 0.0001;
            int iLoopMax = 10000;

            // Repeat until no further adjustments are necessary.
            int iLoops = 0;
            // Adjusting one constraint can break another, so passes repeat until one makes no
            // change; if all 10000 passes change something, the exception below is thrown.
            for (iLoops = 0; iLoops < iLoopMax; iLoops++) 
            {
                bool bChanged = false;

                for (int i = 0; i < Provider.Constraints.Length; i++) 
                {
                    // Each constraint is a pair of ints. The cases below are tested in order, and
                    // Int32.MinValue must be checked before the general negative-second case
                    // because it is also negative.
                    int iFirstColumn = Provider.Constraints[i][0];
                    int iSecondColumn = Provider.Constraints[i][1];

                    // Deal with individual characters in a multi-attribute block.
                    if (iFirstColumn < 0) 
                    {
                        // A negative first value gives the block length |first|, and the second
                        // names an extra column that must not exceed 0. E.g. a value of 1.0
                        // becomes 0.4999, and 0.5001 is subtracted from each of the |first|
                        // columns starting at the first column of that column's group.
                        if (adConstrainedUtilities[iSecondColumn] > 0) 
                        {
                            bChanged = true;

                            // Value we are subtracting from all the columns in the block.
                            double dChange = adConstrainedUtilities[iSecondColumn] / 2.0 + dDifference;

                            // Subtract half the difference from the extra level.
                            adConstrainedUtilities[iSecondColumn] = adConstrainedUtilities[iSecondColumn] / 2.0 - dDifference;

                            // And the rest from the rest of the block.
                            int iFirstColumnInBlock = lstFirstColumnInGroup[iSecondColumn];

                            for (int j = iFirstColumnInBlock; j < iFirstColumnInBlock + Math.Abs (iFirstColumn); j++) 
                            {
                                adConstrainedUtilities[j] -= dChange;
                            }
                        }
                        
                        continue;
                    }

                    // Deal with only one free level.

                    // If the last character pair is dependent on the rest of the block...
                    if (iSecondColumn == Int32.MaxValue) 
                    {
                        // Int32.MaxValue marks a floor: the column is raised to 0 if it is
                        // negative.
                        if (adConstrainedUtilities[iFirstColumn] < 0) 
                        {
                            bChanged = true;
                            adConstrainedUtilities[iFirstColumn] = 0;
                        }

                        continue;
                    }

                    if (iSecondColumn == Int32.MinValue) 
                    {
                        // Int32.MinValue marks a ceiling: the column is lowered to 0 if it is
                        // positive.
                        if (adConstrainedUtilities[iFirstColumn] > 0) 
                        {
                            bChanged = true;
                            adConstrainedUtilities[iFirstColumn] = 0;
                        }
                        
                        continue;
                    }

                    // If the block is dependent on the last character pair...
                    if (iSecondColumn < 0) 
                    {
                        // Any other negative second value gives the block length |second|, and the
                        // first column must not be below 0. E.g. −1.0 becomes −0.4999 and dChange
                        // is −0.5001, so 0.5001 is added to each block column starting at the
                        // first column of that column's group.
                        if (adConstrainedUtilities[iFirstColumn] < 0) 
                        {
                            bChanged = true;

                            // Value we are subtracting from all the columns in the block.
                            double dChange = adConstrainedUtilities[iFirstColumn] / 2.0 - dDifference;

                            // Subtract half the difference from the extra level.
                            adConstrainedUtilities[iFirstColumn] = adConstrainedUtilities[iFirstColumn] / 2.0 + dDifference;

                            // And the rest from the rest of the block.
                            int iFirstColumnInBlock =  lstFirstColumnInGroup[iFirstColumn];

                            for (int j = iFirstColumnInBlock; j < iFirstColumnInBlock + Math.Abs (iSecondColumn); j++) 
                            {
                                adConstrainedUtilities[j] -= dChange;
                            }

                            continue;
                        }

                        continue;
                    }

                    // For straight ordinal data
                    if (adConstrainedUtilities[iFirstColumn] < adConstrainedUtilities[iSecondColumn]) 
                    {
                        // Plain pair: the first column must be at least the second. If it is not,
                        // both move to their average split by the gap; e.g. 1 and 3 become 2.0001
                        // and 1.9999.
                        bChanged = true;

                        // Average of two values
                        double dValue = (adConstrainedUtilities[iFirstColumn] + adConstrainedUtilities[iSecondColumn]) / 2.0;

                        // Change each value slightly
                        adConstrainedUtilities[iFirstColumn] = dValue + dDifference;
                        adConstrainedUtilities[iSecondColumn] = dValue - dDifference;
                    }
                }

                if (!bChanged) 
                {
                    break;
                }
            }

            // iLoops reaches iLoopMax only when no pass broke out early.
            if (iLoops == iLoopMax) 
            {
                throw new Exception("The constraints could not be satisfied.  Please try fewer constraints.");
            }
        }

        // Let's figure out where the first column in group is for efficient constraint applicatoin
        private void ComputeFirstColumnInGroup () 
        {
            // Lists, for each column, the index where its group starts; e.g. groups 2 and 3 give
            // 0, 0, 2, 2, 2. The group sizes must add up to VariableCount for Constrain's lookups
            // to stay in range.
            int iPosition = 0;

            // Make first column in group visible...
            int[] columns = Provider.VariableGroups.ToArray();

            // Iterate over groups
            for (int group = 0; group < columns.Length; group++) 
            {
                // add iPosition columns[group] times to the end of lstFirstColumnInGroup, so
                // each column maps to the first column of its VariableGroup.
                for (int idx = 0; idx < columns[group]; idx++) {
                    lstFirstColumnInGroup.Add(iPosition);
                }

                iPosition += columns[group];
            }
        }

        // This method computes percent t-ratios over 1.96 in absolute value on a per-case basis. 
        // The percentages are returned as an array with one entry per variable.
        private double[] ComputeCaseTRatios (IHBProgress progress) 
        {
            // Returns, per variable, the share of cases whose own mean beta divided by its
            // standard deviation exceeds 1.96 in absolute value, the two-sided 5% normal cutoff.
            // E.g. a mean of 0.5 and a mean square of 0.29 give variance 0.04, sd 0.2 and t 2.5,
            // so that case counts.
            double[] PctGT196 = new double[Provider.VariableCount];

            // Initialize the percents storage
            PctGT196.InitializeZero<double> ();

            for (int resp = 0; resp < Provider.RespondentCount; resp++)
            {
                progress?.SetStatusMessage (
                    string.Format ("Calculating t-ratios ({0}/{1})...", resp + 1, Provider.RespondentCount), 
                    ((double)resp + 1) / Provider.RespondentCount);

                double[] adSumBeta = new double[Provider.VariableCount];
                double[] adSumBeta2 = new double[Provider.VariableCount];

                // Both branches end with the case's mean and mean square per variable: taken from
                // the saved draws directly, or from the running sums through GetAverage.
                if (Provider.SaveRandomDraws) 
                {
                    // Zero out sum of beta and sum of beta squared for the case...
                    adSumBeta.InitializeZero<double> ();
                    adSumBeta2.InitializeZero<double> ();

                    // Accumulate the saved draws of the case
                    double[] adBeta = new double[Provider.VariableCount];

                    for (int draw = 0; draw < Provider.SavedDrawCount; draw++) 
                    {
                        double dTemp = 0;

                        CumulativeDraws.Get (resp, draw, ref dTemp, ref adBeta);

                        for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                        {
                            adSumBeta[iVariable] += adBeta[iVariable];
                            adSumBeta2[iVariable] += adBeta[iVariable] * adBeta[iVariable];
                        }
                    }

                    for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                    {
                        adSumBeta[iVariable] /= Provider.SavedDrawCount;
                        adSumBeta2[iVariable] /= Provider.SavedDrawCount;
                    }
                } 
                else 
                {
                    // We retrieve the sums accumulated on a running basis.
                    double dTemp = 0;

                    CumulativeBetas.GetAverage (resp, ref dTemp, ref adSumBeta, ref adSumBeta2);
                }

                // Compute the standard deviation and count significant betas...
                for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                {
                    // The variance is the mean square minus the squared mean.
                    double dTemp = adSumBeta2 [iVariable] - adSumBeta [iVariable] * adSumBeta [iVariable];

                    if (dTemp > 0) 
                    {
                        dTemp = Math.Sqrt (dTemp);
                    }

                    if (Math.Abs (adSumBeta [iVariable] / dTemp) > 1.96) 
                    {
                        PctGT196 [iVariable]++;
                    }
                }
            }

            for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
            {
                // Counts become fractions, e.g. 150 of 200 cases gives 0.75; the log prints this
                // times 100.
                PctGT196[iVariable] /= Provider.RespondentCount;
            }

            return PctGT196;
        }

        // Write the saved draws of each case.
        private void WriteDrawFile (string strFile, IHBProgress progress)
        {
            // Writes one row per case and saved draw: the case ID, the 1-based draw number, the
            // draw's R-squared and its constrained betas, in draw-slot order.
            using (CsvFileWriter csv = new CsvFileWriter(strFile, locale)) 
            {
                List<string> headerRecord = new List<string>();
                headerRecord.AddRange(new String[]{
                    "Case",
                    "Draw",
                    "R-Squared"
                });

                headerRecord.AddRange(Provider.VariableLabels);

                // Write the header record.
                csv.WriteRecord(headerRecord);

                // Reused for every row; CumulativeDraws.Get fills it and the beta buffer for each
                // draw.
                double dMeanRSq = 0;
                double[] adConstrainedBeta = new double[Provider.VariableCount];

                for (int iRespondent = 0; iRespondent < Provider.RespondentCount; iRespondent++)
                {
                    progress?.SetStatusMessage (
                        string.Format ("Writing case ({0}/{1})...", iRespondent + 1, Provider.RespondentCount), 
                        ((double)iRespondent + 1) / Provider.RespondentCount);

                    for (int iDraw = 0; iDraw < Provider.SavedDrawCount; iDraw++) 
                    {
                        this.CumulativeDraws.Get(iRespondent, iDraw, ref dMeanRSq, ref adConstrainedBeta);

                        var record = new List<string>();
                        record.AddRange(new String[]{
                            Provider.GetRespondentID(iRespondent),
                            (iDraw+1).ToString(),
                            dMeanRSq.ToString(locale)
                        });

                        record.AddRange (adConstrainedBeta.Select<double, String> (b => b.ToString (locale)));

                        csv.WriteRecord (record);
                    }
                }
            }
        }

        /// <summary>
        /// Writes each case's mean R-squared and mean constrained betas, averaged here over the
        /// saved draws, or taken from the running averages when draws were not saved.
        /// </summary>
        private void WritePointEstimatesFile(string strFile, IHBProgress progress)
        {
            using (CsvFileWriter csv = new CsvFileWriter(strFile, locale))
            {
                var headerRecord = new List<String>();

                headerRecord.Add("Case");
                headerRecord.Add("R-Squared");
                headerRecord.AddRange (Provider.VariableLabels);

                csv.WriteRecord (headerRecord);

                // obtain mean values and variances for all people
                // Average means for draws
                if (Provider.SaveRandomDraws) 
                {
                    double[] adBeta = new double[Provider.VariableCount];
                    double[] adSumBeta = new double[Provider.VariableCount];

                    // Compute point estimates for each respondent
                    for (int iRespondent = 0; iRespondent < Provider.RespondentCount; iRespondent++) 
                    {
                        // Update progress...
                        progress?.SetStatusMessage (
                            string.Format ("Writing case ({0}/{1})...", iRespondent + 1, Provider.RespondentCount), 
                            ((double)iRespondent + 1) / Provider.RespondentCount);

                        double dR2Sum = 0;
                        adSumBeta.InitializeZero<double> ();

                        for (int iDraw = 0; iDraw < Provider.SavedDrawCount; iDraw++) 
                        {
                            // Get draw(s) from storage
                            double dR2 = 0;
                            CumulativeDraws.Get (iRespondent, iDraw, ref dR2, ref adBeta);
                            dR2Sum += dR2;

                            for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                            {
                                adSumBeta [iVariable] += adBeta [iVariable];
                            }
                        }

                        var record = new List<String>();

                        record.AddRange(new string[] {
                            Provider.GetRespondentID(iRespondent), 
                            (dR2Sum / Provider.SavedDrawCount).ToString (locale)
                        });

                        // E.g. draws of 0.2, 0.4 and 0.6 for one variable over 3 saved draws sum
                        // to 1.2 and print 0.4.
                        record.AddRange (adSumBeta.Select<double, string> (b => (b / Provider.SavedDrawCount).ToString (locale)));

                        // Write the record to the CSV and move on.
                        csv.WriteRecord (record);
                    }

                    // Returning inside the using block still disposes the writer.
                    return;
                } 
                else 
                {
                    double dRSq = 0;
                    double[] adMeanCBetas = new double[Provider.VariableCount];
                    double[] adMeanCBetasSqrd = new double[Provider.VariableCount];

                    // Use pre-computed values to compute point estimates for each respondent
                    for (int iRespondent = 0; iRespondent < Provider.RespondentCount; iRespondent++)
                    {
                        // Update progress...
                        progress?.SetStatusMessage(
                            String.Format("Writing case ({0}/{1})...", iRespondent + 1, Provider.RespondentCount),
                            ((double)iRespondent + 1) / Provider.RespondentCount);

                        this.CumulativeBetas.GetAverage(iRespondent, ref dRSq, ref adMeanCBetas, ref adMeanCBetasSqrd);

                        // write each row immediately
                        // Write a record.
                        var record = new List<string>();
                        record.AddRange(new string[]{
                            Provider.GetRespondentID(iRespondent), 
                            dRSq.ToString(locale)
                        });

                        record.AddRange(adMeanCBetas.Select<double, string>(b => b.ToString(locale)));

                        csv.WriteRecord(record);
                    }
                }
            }
        }

        // Write the standard deviations of the betas of each case.
        private void WriteStandardDeviationsFile(string strFile, IHBProgress progress)
        {
            // Writes each case's per-variable standard deviation of its saved betas from the
            // running mean and mean square; it is called only when draws were not saved, because
            // it reads CumulativeBetas.
            using (CsvFileWriter csv = new CsvFileWriter(strFile, locale)) 
            {
                // Write out header.
                var headerRecord = new List<String>();

                headerRecord.Add("Case");
                headerRecord.AddRange (Provider.VariableLabels);
                csv.WriteRecord (headerRecord);

                double dNullMCS = 0;
                double[] adBeta = new double[Provider.VariableCount];
                double[] adBeta2 = new double[Provider.VariableCount];

                for (int iRespondent = 0; iRespondent < Provider.RespondentCount; iRespondent++)
                {
                    // Update progress..
                    progress?.SetStatusMessage(
                        String.Format("Writing case ({0}/{1})...", iRespondent + 1, Provider.RespondentCount),
                        ((double)iRespondent + 1) / Provider.RespondentCount);

                    CumulativeBetas.GetAverage (iRespondent, ref dNullMCS, ref adBeta, ref adBeta2);

                    // E.g. a mean of 0.5 and a mean square of 0.29 leave 0.04, written as 0.2; a
                    // difference that is not positive is written as it stands.
                    for (int iVariable = 0; iVariable < Provider.VariableCount; iVariable++) 
                    {
                        // Second approximation for variance only
                        adBeta2 [iVariable] -= adBeta [iVariable] * adBeta [iVariable];

                        if (adBeta2 [iVariable] > 0) 
                        {
                            adBeta2 [iVariable] = Math.Sqrt (adBeta2 [iVariable]);
                        }
                    }

                    // Write a record.
                    var record = new List<string>();
                    record.Add(this.Provider.GetRespondentID(iRespondent));
                    record.AddRange(adBeta2.Select<double, string> (b => b.ToString (locale)));
                    csv.WriteRecord (record);
                }
            }
        }
    }
}
