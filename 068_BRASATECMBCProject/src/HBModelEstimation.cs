/*
 * Runs a hierarchical Bayes estimation for one model and stores the results as a utility archive.
 * Estimate fills a new instance with labels, groups, constraints and options taken from the
 * project and model. It then loads respondents from a Build, up to the license limit, and passes
 * the instance to MBCHB.Estimate, which reads its settings and respondents through the interface
 * members below. On success, the draws, per-respondent means, overall mean betas, report, filter
 * summary and any optional output files are written into the archive. Temporary files are then
 * deleted, and disposing the instance releases the respondent list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Globalization;
using BRASATEC.Data;
using BRASATEC.Data.HB;
using BRASATEC.MBC.Build;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Utilities;

namespace BRASATEC.MBC.Project
{
	/// <summary>
	/// Hierarchical Bayes model estimation.
	/// </summary>
	public class HBModelEstimation : IHBDataProvider, IHBSettings, IDisposable
	{
		private IMBCProject Project;
		private IModel Model;
		private Build.Build Build;
		private RespondentList lstRespondents;

		/// <summary>
		/// dicMemoryRequirements must contain a "build" entry. appsettings is expected to implement
		/// both IGraphData and IOptionalFiles, because it is cast to each one below.
		/// </summary>
		public static void Estimate(IModel model, IMBCProject project, IUtilityManager utilities,
			BRASATEC.Application.Licensing.ILicense license, BRASATEC.Application.IApplicationSettings appsettings,
			Dictionary<string, long> dicMemoryRequirements, IHBProgress progress)
		{
			using (var e = new HBModelEstimation())
			{
				e.Project = project;
				e.Model = model;

				e.lstRespondents = new RespondentList(dicMemoryRequirements["build"]);

				// Labels are flattened by StripReturns. NumVariables comes from their count and
				// sizes every beta array used later.
				e.VariableLabels = BRASATEC.MBC.Build.Build.CreateVariableLabelList(e.Project.VariableInfo, (IBuildModelInfoProvider)e.Model).Select(s => s.StripReturns());
				e.NumVariables = e.VariableLabels.Count();

				e.VariableGroups = BRASATEC.MBC.Build.Build.CreateVariableGroupList(e.Project.VariableInfo, (IBuildModelInfoProvider)e.Model);

				e.Constraints = BRASATEC.MBC.Build.Build.CreateConstraintList(e.Project.VariableInfo, (IBuildModelInfoProvider)e.Model, e.Model.ConstraintInfo);

				e.GraphData = ((BRASATEC.Analysis.HB.IGraphData)appsettings).GraphData;

				var fileOptional = appsettings as BRASATEC.Application.IOptionalFiles;
				e.ALP = fileOptional.GetFileOption("ALP");
				e.PRC = fileOptional.GetFileOption("PRC");
				e.LOG = fileOptional.GetFileOption("LOG");

				// The Build is open only for this block; it is disposed when the block ends, after
				// respondents are read and the results are written.
				using (e.Build = BRASATEC.MBC.Build.Build.Open(e.Project.DataInfo, e.Project.DemographicData, e.Project.TaskListInfo,
					e.Project.RespondentFilterInfo, e.Project.RespondentWeightInfo, e.Model.HBSettings.AlphaMatrixInfo,
					e.Project.VariableInfo, (IBuildModelInfoProvider)e.Model, new HBProgressAdapter(progress)))
				{
					// respondent creation
					var respondent = e.Build.GetNextRespondent();
					int num = 0;
					int maxRespondents = license.GetLimit("MaxRespondents");
					// Only respondents with at least one task are kept and counted. With a limit
					// of 500 and 800 such respondents, the first 500 are kept.
					while ((respondent != null))
					{
						if (respondent.Tasks != null && respondent.Tasks.Length > 0)
						{
							e.lstRespondents.Add(respondent);
							num++;
							if (num >= maxRespondents)
							{
								break; // license allows limited number of respondents
							}
						}
						respondent = e.Build.GetNextRespondent();
					}

					if (num == 0)
					{
                        // That means there was no valid tasks for any of the respondents at all
                        throw new Exception("There were no respondents included in the build.  Please check task filters, respondent filters, and conditional dependent variables.");
					}

					// HB estimation logic
					IHBUtilities results = null;
					string report = string.Empty;
					string alphaFile = string.Empty;
					string priorCovarianceFile = string.Empty;
					string logFile = string.Empty;
					// This instance is the data provider and settings source, and results and the
					// three file paths are filled by ref. If the result is anything but Success,
					// no archive is written, but temp file cleanup below still runs.
					if (BRASATEC.MBC.HB.MBCHB.Estimate(e, progress, ref results, ref report, ref alphaFile, ref priorCovarianceFile, ref logFile) == BRASATEC.Analysis.HB.EstimationResult.Success)
					{
						var projInfo = new UtilityArchiveInfo
						{
							Generator = "HB",
							Project = Path.GetFileNameWithoutExtension(project.GetProjectFileName()),
							DependentVariable = e.Model.DependentVariable,
							Created = DateTime.Now
						};

						// The timestamp is the day without a leading zero, the current culture's
						// abbreviated month, a four-digit year, then hours in 24-hour form and
						// minutes with no separator.
						string label = string.Format("{0} (HB) {1}", project.VariableInfo.GetVariableLabel(model.DependentVariable),
							projInfo.Created.ToString("dMMMyyyy HHmm"));

						// Characters invalid in file names or paths are removed before a unique
						// label is requested, because the label names the archive.
						label = new string(label.Where(c => !Path.GetInvalidFileNameChars().Contains(c) && !Path.GetInvalidPathChars().Contains(c)).ToArray());

						label = utilities.RequestUniqueArchiveLabel(label);

						using (var archive = utilities.CreateArchive(label))
						{
							// project.ini
							archive.AddFile(
								utilities.DefaultProjectIDFile,
								projInfo.ToString(),
								Encoding.UTF8
							);

							// settings file
							archive.AddFile(
								utilities.DefaultSettingsFile,
								model.SerializeModel(),
								Encoding.UTF8
							);

							// write data in to archive
							results.Reset();

							// Draws are read by respondent index, which is assumed to match the
							// order of lstRespondents so that IDs line up.
							int numRespondent = results.GetNumRespondents();
							int numDraws = results.GetNumDraws();

							var csvPath = Path.GetTempFileName();
							var pntPath = Path.GetTempFileName();

							// Summed over every draw of every respondent; this sum is divided
							// later by numDraws times numRespondent.
							double[] meanParticipant = new double[e.NumVariables];

							string[] header;
							using (var csvWriter = new StreamWriter(csvPath, false, Encoding.UTF8))
							{
								using (var pntWriter = new StreamWriter(pntPath, false, Encoding.UTF8))
								{
									// The draws file has the columns Respondent, Draw, RLH and one
									// column per variable. The points file uses the same header
									// without Draw.
									header = new[]
									{
										"Respondent",
										"Draw",
										"RLH"
									}.Concat(e.VariableLabels).ToArray();

									csvWriter.WriteLine(BRASATEC.Data.IO.CSVFile.FormatLine(header, CultureInfo.InvariantCulture, true));

									pntWriter.WriteLine(BRASATEC.Data.IO.CSVFile.FormatLine(header.Where(s => s != "Draw"), CultureInfo.InvariantCulture, true));

									double[] sumBetas = new double[e.NumVariables];
									// The invariant culture's list separator is a comma, so data
									// rows are comma-delimited whatever the user's locale.
									string ListSeparator = CultureInfo.InvariantCulture.TextInfo.ListSeparator;

									for (int i = 0; i < numRespondent; i++)
									{
										progress.SetStatusMessage(string.Format("Saving draws ({0}/{1})...", i + 1, numRespondent), 1.0 * i / numRespondent);

										double sumLogLik = 0;
										// Sums restart for each respondent so the points row holds
										// that respondent's own averages.
										sumBetas.InitializeZero();

										for (int d = 0; d < numDraws; d++)
										{
											double objectiveFunction = 0;
											double[] betas = new double[e.VariableLabels.Count()];

											// Each draw gives an objective value, written under
											// RLH, and one beta per variable.
											results.GetDraw(i, d, ref objectiveFunction, ref betas);

											sumLogLik += objectiveFunction;

											for (int b = 0; b < sumBetas.Length; b++)
											{
												sumBetas[b] += betas[b];
												meanParticipant[b] += betas[b];
											}

											// Each draw gets one row, with the draw numbered from
											// one: for respondent 17, the second draw starts 17,2,
											// followed by its value and then the betas.
											csvWriter.Write("{0}{3}{1}{3}{2}{3}", e.lstRespondents[i].ID, d + 1, objectiveFunction.ToString(CultureInfo.InvariantCulture), ListSeparator);
											csvWriter.WriteLine(string.Join(ListSeparator, betas.Select(beta => beta.ToString(CultureInfo.InvariantCulture))));
										}

										// write the draw to file
										pntWriter.Write("{0}{2}{1}{2}", e.lstRespondents[i].ID, (sumLogLik / numDraws).ToString(CultureInfo.InvariantCulture), ListSeparator);
										// The points row holds averages over draws: with 4 draws
										// and betas 1, 2, 3 and 2 for a variable, it writes 2.
										pntWriter.WriteLine(string.Join(ListSeparator, sumBetas.Select(d => (d / numDraws).ToString(CultureInfo.InvariantCulture))));
									}
								}
							}

							// add csv to archive
							archive.AddFile(csvPath, utilities.DefaultUtilitiesFile);
							archive.AddFile(pntPath, "points.csv");

							StringBuilder sb = new StringBuilder();

							// write out the mean beta
							sb.AppendLine(BRASATEC.Data.IO.CSVFile.FormatLine(e.VariableLabels, CultureInfo.InvariantCulture, true));
							// With 2 respondents and 4 draws, each variable's total is divided by
							// 8.
							sb.AppendLine(string.Join(CultureInfo.InvariantCulture.TextInfo.ListSeparator, meanParticipant.Select(d => (d / (numDraws * numRespondent)).ToString(CultureInfo.InvariantCulture))));

							// add csv to archive
							archive.AddFile("meanbeta.csv", sb.ToString(), Encoding.UTF8);

							// add the anlysis report
							archive.AddFile("report.txt", report, Encoding.UTF8);
							// The builder is reused for the filters text.
							sb.Clear();

							sb.AppendLine(e.Project.TaskListInfo.GetSummary(true));
							sb.AppendLine(e.Project.RespondentFilterInfo.GetFilterSummary(true, e.Project.DemographicData));

							archive.AddFile("filters.txt", sb.ToString(), Encoding.UTF8);

							// The optional alpha, prior covariance and log outputs are added only
							// when estimation produced a path and the file exists.
							if (!string.IsNullOrEmpty(alphaFile) && File.Exists(alphaFile))
							{
								archive.AddFile(alphaFile, "alpha.csv");
							}

							if (!string.IsNullOrEmpty(priorCovarianceFile) && File.Exists(priorCovarianceFile))
							{
								archive.AddFile(priorCovarianceFile, "priorcovariances.csv");
							}

							if (!string.IsNullOrEmpty(logFile) && File.Exists(logFile))
							{
								archive.AddFile(logFile, "log.txt");
							}

							// Save runs before the temp draw files are deleted, because they were
							// added to the archive by path.
							archive.Save();

							try
							{
								File.Delete(csvPath);
								File.Delete(pntPath);
							}
							catch
							{
								// ?? who cares ??
							}
						}

						// update status in archive window
						utilities.UpdateStatus();

						progress.SetStatusMessage(string.Empty, 1);
						progress.Finished(BRASATEC.Analysis.HB.EstimationResult.Success);
					}

					// Clean tmp files
					try
					{
						// Cleanup runs whether or not estimation succeeded, and any failure during
						// deletion is ignored.
						File.Delete(alphaFile);
						File.Delete(priorCovarianceFile);
						File.Delete(logFile);
					}
					catch
					{
						// ?? who cares ??
					}
				}
			}
		}

		#region IHBDataProvider

		/// <summary>
		/// These members forward to Model.HBSettings, so Model must be set before MBCHB.Estimate
		/// reads them.
		/// </summary>
		public int BurnInIterations
		{
			get { return Model.HBSettings.BurnInIterations; }
		}

		public int NumDrawsToSave
		{
			get { return Model.HBSettings.SavedDraws; }
		}

		public int SkipDraws
		{
			get { return Model.HBSettings.SkipDraws; }
		}

		public int SkipGraph
		{
			get { return Model.HBSettings.SkipGraph; }
		}

		public int SkipPrinting
		{
			// SkipPrinting reports the model's SkipLog setting.
			get { return Model.HBSettings.SkipLog; }
		}

		public int[][] Constraints { get; private set; }

		public int PriorDegreesOfFreedom
		{
			get { return Model.HBSettings.PriorDegreesOfFreedom; }
		}

		public double PriorVariance
		{
			get { return Model.HBSettings.PriorVariance; }
		}

		public double TargetAcceptance
		{
			get { return Model.HBSettings.TargetAcceptance; }
		}

		public int RandomSeed
		{
			get { return Model.HBSettings.RandomSeed; }
		}

		public BRASATEC.Analysis.HB.GraphData GraphData { get; private set; }

		public bool UseCovariates
		{
			get { return Model.HBSettings.AlphaMatrixInfo.Type == AlphaMatrixType.Covariates; }
		}

		/// <summary>
		/// Intercept always comes first. A nominal covariate with k categories adds k-1 labels, so
		/// Region with 4 categories gives Region (1) to Region (3). Other covariates add one label.
		/// Excluded covariates add nothing.
		/// </summary>
		public string[] Covariates
		{
			get
			{
				var items = new List<string>();
				items.Add("Intercept");
				foreach (var covariate in Model.HBSettings.AlphaMatrixInfo.CovariateInfo)
				{
					if (covariate.Include)
					{
						for (int i = 0; i < (covariate.Type == CovariateType.Nominal ? covariate.NumCategories - 1 : 1); i++)
						{
							if (covariate.Type == CovariateType.Nominal)
							{
								items.Add(string.Format("{0} ({1})", covariate.Label, i + 1));
							}
							else
							{
								items.Add(covariate.Label);
							}
						}
					}
				}

				return items.ToArray();
			}
		}

		public bool ALP { get; private set; }

		public bool PRC { get; private set; }

		public bool LOG { get; private set; }

		public IEnumerable<string> VariableLabels { get; private set; }

		public int NumVariables { get; private set; }

		public int[] VariableGroups { get; private set; }

		/// <summary>
		/// Counts only the respondents actually loaded, which is capped by the license.
		/// </summary>
		public int NumRespondents
		{
			get { return lstRespondents.Count; }
		}

		public BuildRespondent GetRespondent(int idx)
		{
			return lstRespondents[idx];
		}

		#endregion

		/// <summary>
		/// Only the respondent list is released here; the Build is disposed by its own using block.
		/// </summary>
		public void Dispose()
		{
			if (lstRespondents != null)
			{
				lstRespondents.Dispose();
			}
		}
	}
}
