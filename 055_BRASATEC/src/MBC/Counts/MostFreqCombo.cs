/*
 * Tallies weighted choice counts from a respondent data file and writes them to a report grid as
 * percentages of weighted tasks. Counts are kept for single dependent-variable categories, for
 * pairs of variables, and for each task's whole combination. Run reads respondents one at a time,
 * applying the demographic filter and weight and stopping at the licensed respondent limit. Each
 * included task updates three sorted dictionaries keyed by VarCatPair arrays ordered by
 * CompareVarCatPairArray. After reading, Run writes a summary block, a one-way table, two-way
 * cross tables and a top-N combinations tab, and the progress meter can cancel at several
 * checkpoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRASATEC;
using BRASATEC.Data;
using BRASATEC.Data.MBC;
using BRASATEC.Analysis;
using BRASATEC.Application;
using System.Drawing;


namespace BRASATEC.MBC.Counts
{
	public class MostFreqCombo
	{
		/// <summary>
		/// Key element for the count dictionaries: a variable index with the category value read
		/// from the task, which is 1-based, since report lookups subtract 1.
		/// </summary>
		private class VarCatPair
		{
			public int Variable { get; set; }
			public int Category { get; set; }

			public VarCatPair(int v, int c)
			{
				Variable = v;
				Category = c;
			}
			/// <summary>
			/// Convert.ToInt32 rounds to the nearest integer (ties to even), so a stored 2.0
			/// becomes category 2.
			/// </summary>
			public VarCatPair(int v, double c)
			{
				Variable = v;
				Category = Convert.ToInt32(c);
			}

		}
		/// <summary>
		/// Orders single pairs by variable, then category. Orders arrays by length first, then
		/// element by element, so {(1,2)} sorts before any two-element key and {(1,2),(3,1)} before
		/// {(1,2),(3,2)}.
		/// </summary>
		private class CompareVarCatPairArray : IComparer<VarCatPair>, IComparer<VarCatPair[]>
		{
			public int Compare(VarCatPair x, VarCatPair y)
			{
				return (x.Variable < y.Variable ? -1 :
					(x.Variable > y.Variable ? 1 :
					(x.Category < y.Category ? -1 :
					(x.Category > y.Category ? 1 : 0))));
			}

			public int Compare(VarCatPair[] x, VarCatPair[] y)
			{
				if (x.Length < y.Length) return -1;
				else if (y.Length < x.Length) return 1;
				else
				{
					for (int i = 0; i < x.Length; i++)
					{
						int j = Compare(x[i], y[i]);
						if (j != 0) return j;
					}
					return 0;
				}
			}
		}

		/// <summary>
		/// Reading must finish, with at least one respondent and one task, before anything is
		/// written. Cancelling ends silently, with the grid finished only if reading had completed.
		/// </summary>
		public static void Run(BRASATEC.Application.Licensing.ILicense license, IData data, IDemographicData demographics, IVariableInfo varinfo, ITaskListInfo tasklist, IRespondentFilterInfo respfilter, IRespondentWeightInfo respweights, int iTopNResults, IReportGrid reportgrid, IApplicationSettings appsettings, IProgressMeter progress)
		{
			// Set only after the data pass and its checks succeed, and it decides whether the
			// finally block finishes the grid.
			bool bProgressSuccessful = false;
			try
			{
				progress.EnableCancel(true);
				// The bar stays off while reading because no total is set; it is switched on once
				// dictionary sizes are known.
				progress.EnableVisualProgress(false);
				progress.Begin();

				int numvars = varinfo.VariableCount;
				// Holds the indices from varinfo.DependentVariables, and its order fixes the pair
				// order used for two-way keys and in the two-way report.
				List<int> IndependentVariables = varinfo.DependentVariables.ToList();
				List<int> numcats = varinfo.DependentVariables.Select(v => varinfo.GetVariableCategoryCount(v)).ToList();

				int numindvars = IndependentVariables.Count();

				SortedDictionary<VarCatPair[], double> dicChosenOneWay = new SortedDictionary<VarCatPair[], double>(new CompareVarCatPairArray());
				SortedDictionary<VarCatPair[], double> dicChosenTwoWay = new SortedDictionary<VarCatPair[], double>(new CompareVarCatPairArray());
				SortedDictionary<VarCatPair[], double> dicChosenN = new SortedDictionary<VarCatPair[], double>(new CompareVarCatPairArray());

				int numrespincluded = 0;
				double dWeightedRespondentsCount = 0;
				int numtasksincluded = 0;
				double dWeightedTasksCount = 0;

				double[] respondentweights = null;

				using (IDataFile datafile = data.OpenDataFile())
				{
					if (demographics.IsDemographicDataAvailable)
					{
						demographics.ReadDemographicFile(progress);

						if (respfilter != null && respfilter.Enabled)
						{
							// Filter variables are numbered against the demographic label count,
							// so any number above that count has no column to test.
							if (respfilter.FilterVariables.Where(f => f > demographics.DemographicLabels.Count()).Count() > 0)
							{
								throw new Exception("A respondent filter is defined for a demographic variable that does not exist " +
									"in the file.");
							}
						}
					}

					Respondent resp = new Respondent();

                    int iMaxRespondents = license.GetLimit("MaxRespondents");

					// Respondents are streamed, and the using block disposes the file even when an
					// exception or cancel leaves the loop.
					while (datafile.ReadNextRespondent(out resp))
					{
						double currRespondentWeight = 1;
						if (demographics.IsDemographicDataAvailable)
						{
							respondentweights = null;
							// The demographic row fetched here is used both to test the filter and
							// to compute the weight. Respondents without demographics data keep
							// weight 1.
							if (!demographics.GetRespondent(resp.RespondentID, out respondentweights))
							{
								throw new Exception(string.Format("A respondent ({0}) could not be located in the demographics file.", resp.RespondentID));
							}
							if (respfilter != null && !respfilter.IsQualified(respondentweights)) continue;
							currRespondentWeight = respweights.GetRespondentWeight(respondentweights);
						}

						// Counted only after the filter passes, so the licence limit below applies
						// to included respondents.
						numrespincluded += 1;
						dWeightedRespondentsCount += currRespondentWeight;

						progress.IncrementPosition(string.Format("Reading respondent {0}...", resp.RespondentID));

						for (int t = 0; t < resp.Tasks.Length; t++)
						{
							if (tasklist.GetIncludeTask(t))
							{
								// Checked only for included tasks, and it guards the Variables[v]
								// indexing below.
								if (resp.Tasks[t].Variables.Length != numvars)
								{
									throw new Exception("The data file has a different number of variables " +
										"than the project has defined.");
								}

								numtasksincluded += 1;
								dWeightedTasksCount += currRespondentWeight;

								foreach (int v in IndependentVariables)
								{
									// A cell equal to double.Epsilon is skipped and adds to no
									// one-way, two-way or N-way count.
									if (resp.Tasks[t].Variables[v] != double.Epsilon)
									{
										VarCatPair[] key1v = { new VarCatPair(v, resp.Tasks[t].Variables[v]) };

										// ContainsKey goes through the comparer, so a freshly
										// built array with the same contents finds the existing
										// entry.
										if (dicChosenOneWay.ContainsKey(key1v))
										{
											dicChosenOneWay[key1v] = dicChosenOneWay[key1v] + currRespondentWeight;
										}
										else dicChosenOneWay[key1v] = currRespondentWeight;
									}
								}

								if (numindvars >= 2)
								{
									// Pairs are built with v1 before v2 in IndependentVariables
									// order, so each key holds the earlier variable at index 0.
									// The two-way report query relies on that order.
									for (int v1 = 0; v1 < numindvars - 1; v1++)
									{
										if (resp.Tasks[t].Variables[IndependentVariables[v1]] != double.Epsilon)
										{
											for (int v2 = v1 + 1; v2 < numindvars; v2++)
											{
												if (resp.Tasks[t].Variables[IndependentVariables[v2]] != double.Epsilon)
												{
													VarCatPair[] key1v = { new VarCatPair(IndependentVariables[v1], resp.Tasks[t].Variables[IndependentVariables[v1]]), 
																		   new VarCatPair(IndependentVariables[v2], resp.Tasks[t].Variables[IndependentVariables[v2]]) };

													if (dicChosenTwoWay.ContainsKey(key1v))
													{
														dicChosenTwoWay[key1v] = dicChosenTwoWay[key1v] + currRespondentWeight;
													}
													else dicChosenTwoWay[key1v] = currRespondentWeight;
												}
											}
										}
									}
								}

								if (numindvars > 2)
								{
									// The N-way key holds every non-Epsilon variable of the task.
									List<VarCatPair> key = new List<VarCatPair>();

									// If all variables are off state then use all variables for N-way.
									var lstIsOffstate = new List<bool>();
									foreach (int v in IndependentVariables)
									{
										if (resp.Tasks[t].Variables[v] != double.Epsilon)
										{
											key.Add(new VarCatPair(v, resp.Tasks[t].Variables[v]));
											// Subtracting 0.9 before rounding turns a 1-based
											// value into a 0-based index, for example 3 → 2.1 → 2,
											// which is then compared with the off-state category.
											lstIsOffstate.Add(Convert.ToInt32(resp.Tasks[t].Variables[v] - 0.9) == varinfo.GetVariableCategoryOffstate(v));
										}
									}
									// Off-state items are dropped when at least one item is not
									// off, so (A off, B=2, C off) counts under {B=2}. When every
									// item is off, the full key is kept. A task with no values
									// gives an empty list, All returns true, and the empty key is
									// counted.
									if (!lstIsOffstate.All(b=>b))
									{
										key = key.Where((o, i) => !lstIsOffstate[i]).ToList();
									}
									VarCatPair[] keyn = key.ToArray();
									if (dicChosenN.ContainsKey(keyn))
									{
										dicChosenN[keyn] = dicChosenN[keyn] + currRespondentWeight;
									}
									else dicChosenN[keyn] = currRespondentWeight;
								}
							}
						}

						if (progress.CheckForCancel()) throw new OperationCanceledException();
						// Checked after the respondent's tasks are tallied, so the respondent that
						// reaches the limit is still included.
						if (numrespincluded >= iMaxRespondents) break;
					}
				}

				if (numrespincluded == 0) throw new Exception("There were no included respondents.  Please check the respondent filter and the data file.");
				if (numtasksincluded == 0) throw new Exception("There were no tasks for any respondent.  Please check the task filter and the data file.");

				bProgressSuccessful = true;

				reportgrid.BeginWriting(true, "1-Way & 2-Way Combinations");
				reportgrid.Write("Menu Combinations Counts Report", StringAlignment.Near, FontStyle.Bold, 0);
				reportgrid.LineFeed(2);
				reportgrid.Write("Respondents Included", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.GroupCell | ReportGridCellStyles.SemiBoldFont);
				reportgrid.Write(numrespincluded, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.NumericCell);
				reportgrid.LineFeed(1);
				reportgrid.Write("Total Number of Choice Tasks", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.GroupCell | ReportGridCellStyles.SemiBoldFont);
				reportgrid.Write(numtasksincluded, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.NumericCell);
				reportgrid.LineFeed(1);
				reportgrid.Write("Average Number of Choice Tasks per Respondent", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.GroupCell | ReportGridCellStyles.SemiBoldFont);
				// numrespincluded is non-zero here because of the check above.
				double dAvgNumTasksPerResp = (double)numtasksincluded / (double)numrespincluded;
				reportgrid.Write(dAvgNumTasksPerResp, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.NumericCell);
				reportgrid.LineFeed(1);

				reportgrid.Write("Total Number of Choice Tasks (weighted)", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.GroupCell | ReportGridCellStyles.SemiBoldFont);
				reportgrid.Write(dWeightedTasksCount, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.NumericCell);
				reportgrid.LineFeed(1);
				reportgrid.Write("Average Number of Choice Tasks (weighted)", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.GroupCell | ReportGridCellStyles.SemiBoldFont);
				dAvgNumTasksPerResp = dWeightedTasksCount / dWeightedRespondentsCount;
				reportgrid.Write(dAvgNumTasksPerResp, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.NumericCell);
				reportgrid.LineFeed(1);

				reportgrid.Write("Tasks Included", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.GroupCell | ReportGridCellStyles.SemiBoldFont);
				bool bAllTasksInclude = true;
				System.Text.StringBuilder taskslist = new System.Text.StringBuilder();
				// Task numbers are shown 1-based, and a single excluded task switches the display
				// from "All" to an explicit list.
				for (int t = 0; t < tasklist.GetTaskCount(); t++)
				{
					if (tasklist.GetIncludeTask(t))
					{
						taskslist.AppendFormat(", {0}", t + 1);
					}
					else bAllTasksInclude = false;
				}
				// Strips the leading ", " of the first entry, so included tasks 0 and 2 give ", 1,
				// 3" → "1, 3".
				taskslist.Remove(0, 2);
				if (!bAllTasksInclude)
				{
					reportgrid.Write(taskslist.ToString(), StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.NumericCell);
				}
				else
				{
					reportgrid.Write("All", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.NumericCell);
				}
				reportgrid.LineFeed(1);

				reportgrid.Write("Respondents Weighted by", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.GroupCell | ReportGridCellStyles.SemiBoldFont);
				string d_wt_string = "None";
				int wt_var = respweights.GetRespondentWeightingVariable();
				// The weighting variable is 1-based with 0 meaning no weighting, hence the - 1 for
				// the label lookup.
				if (wt_var != 0) d_wt_string = demographics.GetDemographicLabel(wt_var - 1);
				reportgrid.Write(d_wt_string, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.NumericCell);
				reportgrid.LineFeed(1);

				reportgrid.Write("Number of Results to Display", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.GroupCell | ReportGridCellStyles.SemiBoldFont);
				reportgrid.Write(iTopNResults, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.NumericCell);
				reportgrid.LineFeed(1);

				reportgrid.Write("Weighted Respondents", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.GroupCell | ReportGridCellStyles.SemiBoldFont);
				reportgrid.Write(dWeightedRespondentsCount, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.NumericCell);
				reportgrid.LineFeed(2);

				// Write the One-Way Counts Report
				reportgrid.Write("One-Way Probabilities of Choice", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.NumericCell);
				reportgrid.LineFeed(1);
				reportgrid.Write("Dependent Variable", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.HorzDistributeItemCell);
				reportgrid.Write("Category", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.HorzDistributeItemCell);
				reportgrid.Write("Probability", StringAlignment.Far, FontStyle.Bold, ReportGridCellStyles.HorzDistributeItemCell);

				int curr_v = -1;
				progress.EnableVisualProgress(true);
				// One progress step per one-way key.
				progress.SetParameters(0, dicChosenOneWay.Count, 1);
				progress.SetPosition(0, "");
				foreach (KeyValuePair<VarCatPair[], double> k in dicChosenOneWay)
				{
					progress.IncrementPosition("Generating one-way probabilities report...");
					int v = k.Key[0].Variable;
					// c is converted to a 0-based index for the off-state and label lookups.
					int c = k.Key[0].Category - 1;
					// Don't write the OFF states.
					if (!IndependentVariables.Contains(v) ||
						!varinfo.GetVariableCategoryOffstate(v, c))
					{
						// The dictionary is sorted by variable then category, so a variable's rows
						// are adjacent. Its label is written only on its first row, and the else
						// branch leaves that cell blank.
						if (v != curr_v)
						{
							reportgrid.LineFeed(1);
							reportgrid.Write(varinfo.GetVariableLabel(v), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.NumericCell);
							curr_v = v;
						}
						else
						{
							reportgrid.Write();
						}
						reportgrid.Write(varinfo.GetVariableCategoryLabel(v, c), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.NumericCell);
						// Percentage of weighted tasks: a key with weight sum 30 out of 120
						// weighted tasks gives 25.
						double val = k.Value / dWeightedTasksCount * 100;
						reportgrid.Write(val, StringAlignment.Far, FontStyle.Regular, 0);
						reportgrid.LineFeed(1);
						if (progress.CheckForCancel()) throw new OperationCanceledException();
					}
				}
				reportgrid.LineFeed(1);

				// Write the Two-Way Counts Reports
				if (numindvars >= 2)
				{
					reportgrid.Write("Two-Way Probabilities of Choice", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.NumericCell);
					reportgrid.LineFeed(1);
					// One step per variable pair, for example 4 variables give 4*3/2 = 6 steps.
					progress.SetParameters(0, numindvars * (numindvars - 1) / 2, 1);
					progress.SetPosition(0, "");
					for (int v1 = 0; v1 < numindvars - 1; v1++)
					{
						for (int v2 = v1 + 1; v2 < numindvars; v2++)
						{
							progress.IncrementPosition("Generating two-way probabilities report...");
							int var1 = IndependentVariables[v1];
							int var2 = IndependentVariables[v2];
							string v1lbl = varinfo.GetVariableLabel(var1);
							string v2lbl = varinfo.GetVariableLabel(var2);
							reportgrid.Write(string.Format("'{0}' by '{1}'", v1lbl, v2lbl), StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.NumericCell);
							reportgrid.LineFeed(1);
							// Empty corner cell above the row labels, so column headers line up
							// with the value columns.
							reportgrid.Write();
							for (int c2 = 0; c2 < varinfo.GetVariableCategoryCount(var2); c2++)
							{
								// Don't write the OFF states.
								if (!varinfo.GetVariableCategoryOffstate(var2, c2))
								{
									reportgrid.Write(varinfo.GetVariableCategoryLabel(var2, c2), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.VertDistributeCell | ReportGridCellStyles.NumericCell);
								}
							}
							reportgrid.LineFeed(1);
							for (int c1 = 0; c1 < varinfo.GetVariableCategoryCount(var1); c1++)
							{
								// Don't write the OFF states.
								if (!varinfo.GetVariableCategoryOffstate(var1, c1))
								{
									reportgrid.Write(varinfo.GetVariableCategoryLabel(var1, c1), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.HorzDistributeCell | ReportGridCellStyles.NumericCell);
									for (int c2 = 0; c2 < varinfo.GetVariableCategoryCount(var2); c2++)
									{
										// Don't write the OFF states.
										if (!varinfo.GetVariableCategoryOffstate(var2, c2))
										{
											double val1 = 0;
											// Scans the whole two-way dictionary for each cell and
											// matches var1 at index 0, which fits the v1 < v2 key
											// order. A combination never counted shows 0.
											var result = from k in dicChosenTwoWay
														 where (k.Key[0].Variable == var1 && ((k.Key[0].Category - 1 == c1)) &&
																k.Key[1].Variable == var2 && ((k.Key[1].Category - 1 == c2)))
														 select k.Value;
											if (result.Count() == 1)
											{
												val1 = result.First() / dWeightedTasksCount * 100;
											}
											reportgrid.Write(val1, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.NumericCell);
										}
									}
									reportgrid.LineFeed(1);
								}
							}
							reportgrid.LineFeed(1);
						}
						// Cancel is checked once per outer variable, not per pair.
						if (progress.CheckForCancel()) throw new OperationCanceledException();
					}
					reportgrid.LineFeed(1);
				}

				if (numindvars > 2)
				{
					// The later OrderByDescending becomes the primary sort, so entries rank by
					// weighted count, highest first. Ties then go to the higher key by
					// CompareVarCatPairArray, which puts longer keys first. Only iTopNResults
					// entries are kept.
					KeyValuePair<VarCatPair[], double>[] max_combos =
						dicChosenN
							.OrderBy(k => k.Key.Length)
							.OrderByDescending(k => k.Value)
							.ThenByDescending(k => k.Key, new CompareVarCatPairArray())
							.Take(iTopNResults).ToArray();
					reportgrid.AddTab("Most Frequently Chosen Combinations");
					reportgrid.Write("Combination", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.HorzDistributeItemCell);
					reportgrid.Write("Probability", StringAlignment.Far, FontStyle.Bold, ReportGridCellStyles.HorzDistributeItemCell | ReportGridCellStyles.RightBorder);
					reportgrid.LineFeed(1);
					progress.SetParameters(0, max_combos.Length, 1);
					progress.SetPosition(0, "");
					foreach (KeyValuePair<VarCatPair[], double> combo in max_combos)
					{
						progress.IncrementPosition("Generating combinations report...");
						List<string> lcomboitems = new List<string>();
						for (int i = 0; i < combo.Key.Length; i++)
						{
							// Off-state items are hidden in the label. If every item is off (the
							// all-off key kept earlier), the fallback below lists them all so the
							// row is not empty.
							if (!varinfo.GetVariableCategoryOffstate(combo.Key[i].Variable, combo.Key[i].Category - 1))
							{
								string v = varinfo.GetVariableLabel(combo.Key[i].Variable);
								string c = varinfo.GetVariableCategoryLabel(combo.Key[i].Variable, combo.Key[i].Category - 1);
								lcomboitems.Add(string.Format("[{0}] {1}", v, c));
							}
						}
						if (lcomboitems.Count == 0)
						{
							for (int i = 0; i < combo.Key.Length; i++)
							{
								string v = varinfo.GetVariableLabel(combo.Key[i].Variable);
								string c = varinfo.GetVariableCategoryLabel(combo.Key[i].Variable, combo.Key[i].Category - 1);
								lcomboitems.Add(string.Format("[{0}] {1}", v, c));
							}
						}
						// Despite its name, this flag becomes true after the first item, so the
						// probability appears only on the combination's first line.
						bool isFirstRow = false;
						for (int i = 0; i < lcomboitems.Count; i++)
						{
							reportgrid.Write(lcomboitems[i], StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.NumericCell);
							if (!isFirstRow)
							{
								isFirstRow = true;
								// Uses the same weighted-task denominator as the one-way and
								// two-way tables.
								double val = combo.Value / dWeightedTasksCount * 100;
								reportgrid.Write(val, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.NumericCell);
							}
							reportgrid.LineFeed(1);
						}
						reportgrid.LineFeed(1);
						if (progress.CheckForCancel()) throw new OperationCanceledException();
					}
					reportgrid.LineFeed(1);
				}
			}
			catch (OperationCanceledException)
			{
			}
			finally
			{
                // Finishing the grid is skipped when reading failed or was cancelled before the
                // flag was set. A cancel during report writing is swallowed by the empty catch and
                // still finishes the grid. progress.End runs in every case.
                if (bProgressSuccessful)
                {
                    reportgrid.FinishedWriting();
                }
                progress.End();
			}
		}

	}
}
