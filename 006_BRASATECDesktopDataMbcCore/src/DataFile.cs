using BRASATEC.Files.Readers.Csv;
using BRASATEC.Data.Abstractions;
using BRASATEC.Extensions.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BRASATEC.Desktop.Data.Mbc.Core
{
	/// <summary>
	/// Reads a delimited choice file in which column 0 holds the respondent ID and the other
	/// columns hold numeric variables. Consecutive rows with the same ID make up one respondent's
	/// tasks.
	/// </summary>
	public class DataFile : IDataFile, IDisposable
	{
		/// <summary>
		/// This value should be used to represent a value that was not
		/// recorded.
		/// </summary>
		public const double MissingValue = double.Epsilon;

        /// <summary>
        /// The CSV file being read.
        /// </summary>
        CsvFileReader filCSV;

        /// <summary>
        /// The file name (full path).
        /// </summary>
        private string strFileName = string.Empty;

        /// <summary>
        /// The locale of the file (determines separaters for values).
        /// </summary>
        private CultureInfo locale;

        /// <summary>
        /// A list of respondent IDs (used to test for duplicate values)
        /// </summary>
        private List<string> lstRespIDs = new List<string>();

        /// <summary>
        /// The last line read from the file.  This is used to test when a new
        /// respondent set of tasks has been reached.
        /// </summary>
        private string[] astrLastLine;

        /// <summary>
        /// Whether the data file has a header.
        /// </summary>
        private bool bHasHeader = false;

		protected DataFile()
		{
		}


		/// <summary>
		/// Opens the specified file.
		/// </summary>
		/// <param name="strFileName">File name of the data file.</param>
		/// <param name="locale">The file's locale (needed for parsing purposes).</param>
		/// <returns>A data file object used for reading the respondents.</returns>
		public static DataFile OpenFile(string strFileName, CultureInfo locale)
		{

			try
			{
				if (!File.Exists(strFileName))
					throw new Exception(string.Format("The file '{0}' does not exist.", strFileName));

				DataFile df = new DataFile();
				df.strFileName = strFileName;
				df.locale = locale;
				// This static counter goes up once per open file and down once in Close. The
				// counter is not synchronised.
				ActiveReaderCount++;

				// The header is detected before the main reader is built so the reader knows
				// whether to skip the first row.
				df.bHasHeader = DataFile.TestForHeader(strFileName, locale);

                df.filCSV = new CsvFileReader(strFileName, df.bHasHeader, locale);

				return df;
			}
			catch (IOException e)
			{
				// Only IOException is wrapped here. A missing file or a bad header throws a plain
				// Exception that is not wrapped.
				throw new IOException(string.Format("The file '{0}' could not be opened.  It may be open in another application.", strFileName), e);
			}
		}

        public void Close()
        {
            if (filCSV != null)
            {
                // The guard keeps the counter from going below zero. Close can be called more than
                // once because filCSV is set to null.
                if (ActiveReaderCount > 0)
				{
					ActiveReaderCount--;
				}

				filCSV.Dispose();
                filCSV = null;
            }
        }

        /// <summary>
        /// Reads the next respondent.
        /// </summary>
        /// <returns>A respondent object if one is available, otherwise null.</returns>
		public bool ReadNextRespondent(out Respondent resp)
		{
			resp = null;
			if (filCSV == null)
				throw new Exception("The file has not been opened.");

			try
			{
				List<MBCDataFileLine> lstDesign = new List<MBCDataFileLine>();
				// The first row of this respondent was read by the previous call when it ended the
				// previous group, so it is added first.
				if (astrLastLine != null && astrLastLine.Length > 0)
                {
                    lstDesign.Add(MBCDataFileLine.Create(astrLastLine, locale));
                }

				while (true)
				{
					astrLastLine = ReadNextLine();
					if (astrLastLine == null || astrLastLine.Length == 0)
						break;

					MBCDataFileLine currLine = MBCDataFileLine.Create(astrLastLine, locale);

                    // A respondent group ends at the first row with a different ID. Rows with the
                    // same ID that are not next to each other become a second respondent and trip
                    // the duplicate check.
                    if (lstDesign.Count >= 1 && lstDesign[0].Respondent != currLine.Respondent)
						break;

					lstDesign.Add(currLine);
				}

				if (lstDesign.Count > 0)
				{
					// The duplicate check uses the respondent's ID, so IDs must be unique across
					// the whole file and not just adjacent rows.
					resp = Respondent.Create(lstDesign[0].Respondent, ConvertToTaskList(lstDesign));

					// test for duplicate respondent IDs
					if (lstRespIDs.Contains(resp.RespondentID))
						throw new DataFileException("There is a duplicate respondent number in the data file.  Respondent numbers should be unique.", true);
					else
						lstRespIDs.Add(resp.RespondentID);
				}
			}
			catch (DataFileException eHandled)
			{
                // A task-count mismatch is reported without a line number because the reader has
                // already moved past the group's rows.
                if (eHandled.ShowLineNumber)
                    throw new Exception(string.Format("Error in '{0}' on line {1}:\n{2}", strFileName, filCSV.Line, eHandled.Message));
                else
                    throw new Exception(string.Format("Error in '{0}':\n{1}", strFileName, eHandled.Message));
            }
			catch (Exception e)
			{
				throw new Exception(string.Format("Error in '{0}' on line {1}:\n{2}", strFileName, filCSV.Line, e.Message));
			}

			return (resp != null);
		}

        /// <summary>
        /// Converts from a list of data file lines to a task list for a
        /// respondent.
        /// </summary>
        /// <param name="lstDesign">The data file lines of one respondent.</param>
        /// <returns>The respondent's tasks.</returns>
        private List<Respondent.Task> ConvertToTaskList(List<MBCDataFileLine> lstDesign)
        {
            List<Respondent.Task> lstTasks = new List<Respondent.Task>();
            // Every task of a respondent must have the same number of variables as its first row,
            // or a DataFileException is thrown.
            int iNumVar = lstDesign[0].Variables.Length;
            for (int i = 0; i < lstDesign.Count; i++)
            {
                if (lstDesign[i].Variables.Length != iNumVar)
                    throw new DataFileException(string.Format(
                        "The number of variables for each task of respondent {0} is not equal.",
                        lstDesign[0].Respondent),
                        false);
                lstTasks.Add(Respondent.Task.Create(lstDesign[i].Variables));
            }
            return lstTasks;
        }

        private string[] ReadNextLine()
        {
			return filCSV.ReadRecord();
        }

        public void Dispose()
        {
            Close();
            GC.SuppressFinalize(this);
        }


		[ExcludeFromCodeCoverage]
		class DataFileException : Exception
		{
			public bool ShowLineNumber
			{
				get; private set;
			}

			public DataFileException(string strError, bool bShowLineNumber)
				: base(strError)
			{
				this.ShowLineNumber = bShowLineNumber;
			}
		}

		class MBCDataFileLine
		{
			public string Respondent { get; private set; }
			public double[] Variables;

			public static MBCDataFileLine Create(string[] astrTokens, CultureInfo locale)
			{

				if (astrTokens == null)
					return null;

				// At least an ID column and one variable are needed.
				if (astrTokens.Length < 2)
					throw new Exception("There are not enough tokens to create a task.");

				MBCDataFileLine res = new MBCDataFileLine();

				try
				{
					int iToken = 0;
					res.Respondent = astrTokens[iToken++];
					res.Variables = new double[astrTokens.Length - 1];

					// parse values (replace missing values w/ Double.Epsilon)
					for (int i = 0; i < (astrTokens.Length - 1); i++)
					{

						if (!String.IsNullOrWhiteSpace(astrTokens[iToken]))
						{
							res.Variables[i] = Convert.ToDouble(astrTokens[iToken], locale);
							// A parsed zero is stored as double.Epsilon, the same as a blank cell,
							// so an explicit 0 is also treated as missing.
							if (res.Variables[i] == (double)0)
							{
								res.Variables[i] = Double.Epsilon;
							}
						}
						else
						{
							res.Variables[i] = Double.Epsilon;
						}
						iToken++;
					}
					if (iToken != astrTokens.Length)
						throw new Exception();
				}
				catch
				{
					// Every parse failure, including bad numbers, becomes this one generic message
					// and the detail is lost.
					throw new Exception("There was an error parsing a line.");
				}

				return res;
			}
		}

		#region Static Methods

		/// <summary>
		/// Builds a summary of the file to be used by the GUI.
		/// </summary>
		/// <param name="strFile">The file to summarise.</param>
		/// <param name="locale">The file's locale.</param>
		/// <returns>A summary of the file in text form.</returns>
		public static string BuildSummary(string strFile, CultureInfo locale)
		{
			// This repeats BuildVariableTable's type inference so it can produce a text summary.
			int iNumRand = 0;
			int iNumVar = 0;
			int[] aiNumCategories = null;
			BRASATEC.Data.Abstractions.VariableType[] aenumVarTypes = null;
			string[] astrVarLabels = null;
			double fTotalTasks = 0;
			using (DataFile df = DataFile.OpenFile(strFile, locale))
			{

				if (df.bHasHeader)
				{
					List<string> labels = df.filCSV.ColumnLabels.ToList<string>();
					// Column 0 holds the respondent ID, so its label is dropped and index i then
					// matches variable i.
					labels.RemoveAt(0);
					astrVarLabels = labels.ToArray();
				}
				else
				{
					astrVarLabels = null;
				}
				

				Respondent resp = null;
				while (df.ReadNextRespondent(out resp))
				{
					iNumRand++;
					// The variable count comes from the first respondent's first task. A later
					// respondent with more variables would index past the arrays.
					if (iNumVar == 0)
					{
						iNumVar = resp.Tasks[0].Variables.Length;
						aiNumCategories = new int[iNumVar];
						aenumVarTypes = new BRASATEC.Data.Abstractions.VariableType[iNumVar];
						for (int i = 0; i < iNumVar; i++)
							aenumVarTypes[i] = BRASATEC.Data.Abstractions.VariableType.Categorical;
					}

					fTotalTasks += resp.Tasks.Length;

					foreach (Respondent.Task task in resp.Tasks)
					{
						for (int i = 0; i < task.Variables.Length; i++)
						{
							if (aenumVarTypes[i] != BRASATEC.Data.Abstractions.VariableType.Continuous)
							{
								double f = task.Variables[i];
								if (f != MissingValue)
								{
									// A negative or non-integer value makes the variable
									// continuous, and it stays continuous. Otherwise the category
									// count is the largest value seen. For example, values 1, 3, 2
									// give 3 categories.
									if (f < 0 || f % 1 != 0)
									{
										aenumVarTypes[i] = BRASATEC.Data.Abstractions.VariableType.Continuous;
										aiNumCategories[i] = 0;
									}
									else
										aiNumCategories[i] = Math.Max(aiNumCategories[i], Convert.ToInt32(f));
								}
							}
						}
					}
				}
			}

			// build the summary
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("Summary of {0}:", strFile);
			sb.AppendLine("Number of variables: {0}", iNumVar);

			if (astrVarLabels != null && aenumVarTypes != null)
			{
				for (int i = 0; i < astrVarLabels.Length; i++)
				{

					// if this variable is categorical
					if (aenumVarTypes[i] == 0)
					{
						sb.AppendLine("  Variable {0} ({1} categories) label: {2}", i + 1, aiNumCategories[i], astrVarLabels[i]);
					}
					else
					{
						sb.AppendLine("  Variable {0} (continuous) label: {1}", i + 1, astrVarLabels[i]);
					}
				}
			}

			sb.AppendLine("Number of respondents: {0}", iNumRand);
			// With no respondents this divides 0 by 0 and prints NaN.
			sb.AppendLine("Total tasks: {0} ({1:F2} per respondent)", fTotalTasks, fTotalTasks / iNumRand);

			return sb.ToString();
		}

		/// <summary>
		/// Builds the variable table for the entire file.  This is used
		/// to build the initial table for the file, not the altered merged
		/// table for the model.
		/// </summary>
		/// <param name="strFile">The file.</param>
		/// <param name="locale">The file's locale.</param>
		/// <param name="aiNumCategories">The number of categories of each variable.</param>
		/// <param name="aenumVarTypes">The type of each variable.</param>
		/// <param name="astrVarLabels">The variable labels, or null if the file has no header.</param>
		public static void BuildVariableTable(string strFile, CultureInfo locale, ref int[] aiNumCategories, ref MbcVariableType[] aenumVarTypes, ref string[] astrVarLabels)
		{
			int iNumVar = 0;
			aiNumCategories = null;
			aenumVarTypes = null;
			#region first-full-loop-through-the-data-file

			using (DataFile df = DataFile.OpenFile(strFile, locale))
				{
				if (df.bHasHeader)
				{
					List<string> labels = df.filCSV.ColumnLabels.ToList<string>();
					labels.RemoveAt(0);
					astrVarLabels = labels.ToArray();
				}
				else
				{
					astrVarLabels = null;
				}

				Respondent resp = null;
				while (df.ReadNextRespondent(out resp))
				{


                    if (iNumVar == 0)
					{
						iNumVar = resp.Tasks[0].Variables.Length;
						aiNumCategories = new int[iNumVar];
						aenumVarTypes = new MbcVariableType[iNumVar];
						for (int i = 0; i < iNumVar; i++)
							aenumVarTypes[i] = MbcVariableType.Independent;
					}

					foreach (Respondent.Task task in resp.Tasks)
					{
						for (int i = 0; i < task.Variables.Length; i++)
						{
							if (aenumVarTypes[i] != MbcVariableType.IndependentContinuous)
							{
								double f = task.Variables[i];
								if (f != MissingValue)
								{
									// The rule is the same as in BuildSummary: a negative or
									// fractional value makes the variable continuous. Otherwise
									// the category count is the highest integer value seen.
									if (f < 0 || f % 1 != 0)
									{
										aenumVarTypes[i] = MbcVariableType.IndependentContinuous;
										aiNumCategories[i] = 0;
									}
									else
										aiNumCategories[i] = Math.Max(aiNumCategories[i], Convert.ToInt32(f));
								}
							}
						}
					}
				}
			}
			#endregion
		}

		/// <summary>
		/// Builds an array of the tasks that are available in this file.
		/// </summary>
		/// <param name="strFile">The file.</param>
		/// <param name="locale">The file's locale.</param>
		/// <returns>One item for each task position found in the file.</returns>
		public static IEnumerable<MBCData.TaskListItem> BuildTaskList(string strFile, CultureInfo locale)
		{
			#region task-list-data
			MBCData.TaskListItem[] tasks = null;

			// find out how many tasks exist
			using (DataFile df = DataFile.OpenFile(strFile, locale))
			{
				int iNumTasks = 0;

				Respondent resp = null;
				while (df.ReadNextRespondent(out resp))
				{
					// The task list has one entry per position, up to the largest number of tasks
					// any respondent has. For example, respondents with 3 and 5 tasks give Task1
					// to Task5.
					iNumTasks = Math.Max(iNumTasks, resp.Tasks.Length);
				}

				tasks = new MBCData.TaskListItem[iNumTasks];
				for (int i = 0; i < iNumTasks; i++)
				{
					tasks[i] = new MBCData.TaskListItem
					{
						TaskLabel = string.Format("Task{0}", i + 1),
						IncludeTask = true,
					};
				}
			}

			#endregion
			return tasks;
		}

		/// <summary>
		/// Tests the data file for a header that is optional.
		/// </summary>
		/// <param name="strFile">The file.</param>
		/// <param name="locale">The locale.</param>
		/// <returns>True if the first line holds a variable value that is not a number.</returns>
        private static bool TestForHeader(string strFile, CultureInfo locale)
        {

            using (CsvFileReader csvTest = new CsvFileReader(strFile, false, locale))
            {

                string[] tokens = csvTest.ReadRecord();

                if (tokens == null)
                    throw new Exception("There was an error attempting to read the header line.");

                if (tokens.Length == 1)
                    throw new Exception("A single column was found in the data file.  This may be because the file is corrupt or the preferences are set for another region.  Please check the CSV Data Format setting in Edit|Preferences.");

                // The first row is a header if any variable cell (column 0 holds the respondent ID)
                // does not parse as a number. This parse uses the locale argument.
                return tokens.Skip(1).Any(
                    f =>
                    {
                        double d;
                        return !Double.TryParse(f, NumberStyles.Float | NumberStyles.AllowThousands, locale, out d);
                    });
            }
        }
        #endregion

        #region IDataFile Implementation

        internal static int ActiveReaderCount;

		#endregion
	}
}
