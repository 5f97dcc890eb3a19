/*
 * Reads a CSV data file whose first column is a respondent ID and whose remaining columns are
 * numeric variables, and groups consecutive rows with the same ID into one Respondent whose tasks
 * are those rows. OpenFile first examines the first row to decide whether it is a header, then
 * opens the CsvReader that ReadNextRespondent uses. ReadNextRespondent is called repeatedly until
 * it returns false, and it carries one look-ahead row between calls in astrLastLine. The three
 * public static helpers each open the file, walk every respondent, and build a text summary, a
 * per-variable category table or a task list. A static counter tracks open readers for MBCData's
 * validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using LumenWorks.Framework.IO.Csv;
using System.IO;
using System.Globalization;

namespace BRASATEC.Data.MBC
{
    public class DataFile : IDataFile, IDisposable
    {
        /// <summary>
        /// Blank cells and cells that parse to zero are both stored as this value, so later code
        /// cannot tell a zero from a missing entry; code elsewhere compares against it with exact
        /// equality.
        /// </summary>
        public const double MissingValue = double.Epsilon;

        string strFileName = string.Empty;

        /// <summary>
        /// When bHasHeader is true, this reader starts after the header row. It is null before
        /// OpenFile finishes and after Close or Dispose, and ReadNextRespondent treats null as a
        /// file that has not been opened.
        /// </summary>
        private CsvReader filCSV = null;
        private CultureInfo locale;

        /// <summary>
        /// IDs are recorded only after a respondent's contiguous block is complete, so an ID that
        /// appears again later in the file, after another respondent, is reported as a duplicate.
        /// </summary>
        List<string> lstRespIDs = new List<string>();       // List of respondent ID's, used to check for duplicate respondent ID's

        // Used for reading

        private string[] astrLastLine = null;
        /// <summary>
        /// Set by TestForHeader and passed to CsvReader, so the first row becomes the field headers
        /// instead of a respondent; the static helpers read variable labels only when this is true.
        /// </summary>
        private bool bHasHeader = false;

        /// <summary>
        /// OpenFile increments this and Dispose decrements it; MBCData.QueryErrors checks whether
        /// the data file is locked by another application only when this is zero.
        /// </summary>
        internal static int ActiveReaderCount = 0;

        protected DataFile() { }

        /// <summary>
        /// Marks errors in the file's content. ShowLineNumber tells ReadNextRespondent whether to
        /// put the current CSV record number in the rewrapped message.
        /// </summary>
        private class DataFileException : Exception
        {
            public bool ShowLineNumber
            { get; private set; }

            public DataFileException(string strError, bool bShowLineNumber) : base(strError) { ShowLineNumber = bShowLineNumber; }
        }

        /// <summary>
        /// One parsed CSV row: the first token becomes the respondent ID and every later token
        /// becomes a double variable.
        /// </summary>
        private class MBCDataFileLine
        {
            public string Respondent { get; private set; }
            public double[] Variables;
            /// <summary>
            /// Returns null for a null token array and needs at least an ID and one variable.
            /// Example with the invariant culture: tokens "7","2","","0","1.5" give Respondent "7"
            /// and Variables [2, MissingValue, MissingValue, 1.5]. A conversion failure inside the
            /// try, such as "abc", is replaced by a generic parsing message, so the original text
            /// is lost; the token-count check runs outside the try and keeps its own message.
            /// </summary>
            public static MBCDataFileLine Create(string[] astrTokens, CultureInfo locale)
            {
                if (astrTokens == null)
                {
                    return null;
                }

                if (astrTokens.Length < 2)
                    throw new Exception("There are not enough tokens to create a task.");

                MBCDataFileLine dl = new MBCDataFileLine();
                try
                {
                    int iTokenIndex = 0;

                    dl.Respondent = astrTokens[iTokenIndex++];

                    // There is one slot for each token after the ID, so the number of variables
                    // follows the row's column count.
                    dl.Variables = new double[astrTokens.Length - 1];
                    for (int iVar = 0; iVar < astrTokens.Length - 1; iVar++)
                    {
                        if (!String.IsNullOrWhiteSpace(astrTokens[iTokenIndex]))
                        {
                            dl.Variables[iVar] = Convert.ToDouble(astrTokens[iTokenIndex], locale);
                            if (dl.Variables[iVar] == 0)
                                dl.Variables[iVar] = MissingValue;
                        }
                        else
                        {
                            dl.Variables[iVar] = MissingValue;
                        }
                        iTokenIndex++;
                    }
                    if (iTokenIndex != astrTokens.Length)
                        throw new Exception();
                }
                catch
                {
                    throw new Exception("There was an error parsing a line.");
                }

                return dl;
            }
        }


        /// <summary>
        /// Throws for a missing path, counts the reader as active, and then reads the first row
        /// separately through TestForHeader before opening the reader used for respondents. Only an
        /// IOException is rewrapped with the 'open in another application' message; other
        /// exceptions, such as TestForHeader's single-column error, pass through unchanged.
        /// </summary>
        public static DataFile OpenFile(String strFileName, CultureInfo locale)
        {
            try
            {
                if (!System.IO.File.Exists(strFileName))
                {
                    throw new Exception(String.Format("The file '{0}' does not exist.", strFileName));
                }

                DataFile f = new DataFile();
                f.strFileName = strFileName;
                f.locale = locale;
                ActiveReaderCount++;

                f.bHasHeader = TestForHeader(strFileName, locale);
                f.filCSV = new CsvReader(new StreamReader(strFileName), f.bHasHeader, locale);
                
                return f;
            }
            catch (IOException e)
            {
                throw new IOException(string.Format("The file '{0}' could not be opened.  It may be open in another application.", strFileName), e);
            }
        }

        /// <summary>
        /// Disposes the reader and drops it; after this, ReadNextRespondent throws and Dispose has
        /// nothing left to release.
        /// </summary>
        public void Close()
        { filCSV.Dispose(); filCSV = null; }

        // Return false if no respondent is read

        public bool ReadNextRespondent(out Respondent resp)
        {
            // The return value is resp != null, so clearing resp here makes the call return false
            // when no rows remain.
            resp = null;

            if (filCSV == null)
                throw new Exception("The file has not been opened.");

            try
            {
                // Rows of the respondent being built. A row left in astrLastLine by the previous
                // call is this respondent's first row, because that call stopped on it when the ID
                // changed.
                List<MBCDataFileLine> lstDesign = new List<MBCDataFileLine>();

                if (astrLastLine != null && astrLastLine.Length > 0)
                {
                    lstDesign.Add(MBCDataFileLine.Create(astrLastLine, locale));
                }

                // Reads until the end of the file, an empty record, or the first row whose ID
                // differs from the first collected row; that row stays in astrLastLine for the
                // next call. Example: rows 1,3,2 / 1,4,1 / 2,5,6 give respondent 1 with tasks
                // [3,2] and [4,1] on the first call and respondent 2 with [5,6] on the second; a
                // third call finds astrLastLine null and returns false.
                while (((astrLastLine = ReadNextLine()) != null) && (astrLastLine.Length > 0))
                {
                    MBCDataFileLine ll = MBCDataFileLine.Create(astrLastLine, locale);

                    if (lstDesign.Count >= 1)
                    {
                        if (lstDesign[0].Respondent != ll.Respondent)
                        {
                            break;
                        }
                    }
                    lstDesign.Add(ll);
                }

                if (lstDesign.Count > 0)
                {
                    // Uses the first row's ID. ConvertToTaskList rejects unequal variable counts
                    // before the duplicate check runs.
                    resp = Respondent.Create(lstDesign[0].Respondent, ConvertToTaskList(lstDesign));

                    // Rows are grouped only when they are adjacent, so an ID that appears again
                    // after another respondent is caught here as a duplicate.
                    if (lstRespIDs.Contains(resp.RespondentID))
                        throw new DataFileException("There is a duplicate respondent number in the data file.  Respondent numbers should be unique.", true);

                    lstRespIDs.Add(resp.RespondentID);
                }
            }
            catch (DataFileException e)
            {
                // Distinguish this type of exception from a generic exception as this is a user error

                if (e.ShowLineNumber)
                    throw new Exception(String.Format("Error in '{0}' on line {1}:\n{2}", strFileName, filCSV.CurrentRecordIndex + 1, e.Message));
                else
                    throw new Exception(String.Format("Error in '{0}':\n{1}", strFileName, e.Message));
            }
            catch (Exception e)
            {
                // Any other failure, including CsvReader and row-parsing errors, is rewrapped with
                // the file name and record number; the + 1 turns the reader's zero-based record
                // index into a one-based number.
                throw new Exception(String.Format("Error in '{0}' on line {1}:\n{2}", strFileName, filCSV.CurrentRecordIndex + 1, e.Message));
            }

            return (resp != null);
        }

        /// <summary>
        /// Turns each collected row into one Task in row order. Every row must have as many
        /// variables as the first row, otherwise a DataFileException is thrown without a line
        /// number.
        /// </summary>
        private List<Respondent.Task> ConvertToTaskList(List<MBCDataFileLine> lstDesign)
        {
            List<Respondent.Task> tasks = new List<Respondent.Task>();

            int iNumTasks = lstDesign[0].Variables.Length;
            for (int iTask = 0; iTask < lstDesign.Count; iTask++)
            {
                if (lstDesign[iTask].Variables.Length != iNumTasks)
                {
                    throw new DataFileException(string.Format("The number of variables for each task of respondent {0} is not equal.", lstDesign[0].Respondent), false);
                }

                tasks.Add(Respondent.Task.Create(lstDesign[iTask].Variables));
            }

            return tasks;
        }

        /// <summary>
        /// Copies every field of the next CSV record into a new array and returns null at the end
        /// of the file, which ends the grouping loop in ReadNextRespondent.
        /// </summary>
        private string[] ReadNextLine()
        {
            // Read the line, parse it, and return the string tokens
            if (filCSV.ReadNextRecord())
            {
                List<string> lstValues = new List<string>();
                for (int i = 0; i < filCSV.FieldCount; i++)
                    lstValues.Add(filCSV[i]);
                return lstValues.ToArray();
            }
            else
            {
                return null;
            }
        }

        #region IDisposable Members

        // Must call Dispose() explicitly.
        public void Dispose()
        {
            // Only the first Dispose of an open reader decrements ActiveReaderCount, and the count
            // is never taken below zero.
            if (filCSV != null)
            {
                if (ActiveReaderCount > 0)
                    ActiveReaderCount--;

                filCSV.Dispose();
                filCSV = null;
            }
        }
        #endregion

        #region Static Helper Functions

        /// <summary>
        /// Opens the file, reads all respondents and returns a multi-line summary. The first
        /// respondent's first task fixes the variable count, and every variable starts as Integer.
        /// Each non-missing value that is a non-negative whole number raises that variable's
        /// category count to at least that value; any other value makes the variable Continuous for
        /// the rest of the scan. Example: values 1, 3, 2 give 3 categories, and adding 2.5 or -1
        /// makes it continuous. Zeros were stored as MissingValue, so they are skipped.
        /// </summary>
        static public string BuildSummary(string strFile, CultureInfo locale)
        {
            int iNumRespondents = 0;
            int iNumVars = 0;
            int[] aiNumCategories = null;
            VariableDataType[] aenumVarTypes = null;
            string[] astrVarLabels = null;

            double dNumTasks = 0;

            using (DataFile f = DataFile.OpenFile(strFile, locale))
            {
                // Get variable labels

                if (f.bHasHeader)
                {
                    List<string> lstVarLabels = f.filCSV.GetFieldHeaders().ToList();
                    lstVarLabels.RemoveAt(0);       // Skip respondent ID
                    astrVarLabels = lstVarLabels.ToArray();
                }
                else
                {
                    astrVarLabels = null;
                }

                Respondent r = null;
                while (f.ReadNextRespondent(out r))
                {
                    iNumRespondents++;

                    if (iNumVars == 0)
                    {
                        iNumVars = r.Tasks[0].Variables.Length;
                        aiNumCategories = new int[iNumVars];

                        aenumVarTypes = new VariableDataType[iNumVars];
                        for (int iVar = 0; iVar < iNumVars; iVar++)
                        {
                            aenumVarTypes[iVar] = VariableDataType.Integer;
                        }
                    }

                    // Tasks are summed as a double so that the average below uses floating-point
                    // division.
                    dNumTasks += r.Tasks.Length;
                    foreach (Respondent.Task t in r.Tasks)
                    {
                        for (int iVar = 0; iVar < t.Variables.Length; iVar++)
                        {
                            if (aenumVarTypes[iVar] != VariableDataType.Continuous)
                            {
                                double dVar = t.Variables[iVar];
                                if (dVar != DataFile.MissingValue)
                                {
                                    if (dVar >= 0 && dVar % 1 == 0)
                                    {
                                        aiNumCategories[iVar] = (int)Math.Max(aiNumCategories[iVar], Convert.ToInt32(dVar));
                                    }
                                    else
                                    {
                                        aenumVarTypes[iVar] = VariableDataType.Continuous;
                                        aiNumCategories[iVar] = 0;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Summary of {0}:", strFile);
            sb.AppendLine("Number of variables: {0}", iNumVars);

            // Per-variable lines appear only when the file has a header and at least one
            // respondent was read.
            if (astrVarLabels != null && aenumVarTypes != null)
            {
                for (int i = 0; i < astrVarLabels.Length; i++)
                {
                    if (aenumVarTypes[i] == VariableDataType.Integer)
                        sb.AppendLine("  Variable {0} ({1} categories) label: {2}", i + 1, aiNumCategories[i], astrVarLabels[i]);
                    else
                        sb.AppendLine("  Variable {0} (continuous) label: {1}", i + 1, astrVarLabels[i]);
                }
            }

            sb.AppendLine("Number of respondents: {0}", iNumRespondents);
            // With no respondents this divides 0 by 0, which gives NaN for a double.
            sb.AppendLine("Total tasks: {0} ({1:F2} per respondent)", dNumTasks, dNumTasks / (double)iNumRespondents);

            return (sb.ToString());
        }

        /// <summary>
        /// Uses the same classification as BuildSummary, but returns the results through the ref
        /// parameters: Independent for whole non-negative values and IndependentContinuous
        /// otherwise. Both arrays are set to null first and stay null if the file holds no
        /// respondents; astrVarLabels is null when there is no header. A categorical entry holds
        /// the largest value seen, not the number of distinct values, so values 1, 2, 5 give 5.
        /// </summary>
        public static void BuildVariableTable(string strFile, CultureInfo locale, ref int[] aiNumCategories, ref VariableType[] aenumVarTypes, ref string[] astrVarLabels)
        {
            int iNumVars = 0;

            aiNumCategories = null;
            aenumVarTypes = null;

            using (DataFile f = DataFile.OpenFile(strFile, locale))
            {
                // Get variable labels

                if (f.bHasHeader)
                {
                    List<string> lstVarLabels = f.filCSV.GetFieldHeaders().ToList();
                    lstVarLabels.RemoveAt(0);       // Skip respondent ID
                    astrVarLabels = lstVarLabels.ToArray();
                }
                else
                {
                    astrVarLabels = null;
                }

                Respondent r = null;
                while (f.ReadNextRespondent(out r))
                {
                    if (iNumVars == 0)
                    {
                        iNumVars = r.Tasks[0].Variables.Length;
                        aiNumCategories = new int[iNumVars];

                        aenumVarTypes = new VariableType[iNumVars];
                        for (int iVar = 0; iVar < iNumVars; iVar++)
                        {
                            aenumVarTypes[iVar] = VariableType.Independent;
                        }
                    }

                    foreach (Respondent.Task t in r.Tasks)
                    {
                        for (int iVar = 0; iVar < t.Variables.Length; iVar++)
                        {
                            if (aenumVarTypes[iVar] != VariableType.IndependentContinuous)
                            {
                                double dVar = t.Variables[iVar];
                                if (dVar != DataFile.MissingValue)
                                {
                                    if (dVar >= 0 && dVar % 1 == 0)
                                    {
                                        aiNumCategories[iVar] = (int)Math.Max(aiNumCategories[iVar], Convert.ToInt32(dVar));
                                    }
                                    else
                                    {
                                        aenumVarTypes[iVar] = VariableType.IndependentContinuous;
                                        aiNumCategories[iVar] = 0;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads every respondent only to find the largest task count N, then returns N items
        /// labelled Task1 to TaskN, all included. Example: respondents with 3 and 5 rows give Task1
        /// to Task5; a file with no respondents gives an empty array.
        /// </summary>
        public static IEnumerable<MBCData.TaskListItem> BuildTaskList(string strFile, CultureInfo locale)
        {
            MBCData.TaskListItem[] ai = null;

            using (DataFile f = DataFile.OpenFile(strFile, locale))
            {
                int NumTasks = 0;

                Respondent r = null;
                while (f.ReadNextRespondent(out r))
                {
                    NumTasks = Math.Max(NumTasks, r.Tasks.Length);
                }

                ai = new MBCData.TaskListItem[NumTasks];
                for (int i = 0; i < NumTasks; i++)
                {
                    ai[i] = new MBCData.TaskListItem { TaskLabel = string.Format("Task{0}", i + 1), IncludeTask = true };
                }
            }

            return ai;
        }

        /// <summary>
        /// Uses its own reader without header handling, so it reads the file from the start
        /// independently of the main reader. A first row with a single field is rejected with a
        /// message that points to the CSV format preference, and an unreadable first record is also
        /// an error. Example: "ID,Price,Size" is a header, but "ID,1,2" is not, because column 0 is
        /// not tested.
        /// </summary>
        static private bool TestForHeader(String strFile, CultureInfo locale)
        {
            using (CsvReader sr = new CsvReader(new StreamReader(strFile), false, locale))
            {
                if (sr.ReadNextRecord())
                {
                    if (sr.FieldCount == 1)
                        throw new Exception("A single column was found in the data file.  This may be because the file is corrupt or the preferences are set for another region.  Please check the CSV Data Format setting in Edit|Preferences.");

                    List<string> lstTokens = new List<string>();
                    for (int i = 0; i < sr.FieldCount; i++)
                        lstTokens.Add(sr[i]);

                    // NumberStyles.Float with AllowThousands accepts signs, exponents and the
                    // locale's group separators, so a cell such as 1e3 counts as data.
                    Func<string, bool> isheader = s =>
                    {
                        double r;
                        return (!double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, locale, out r));
                    };

                    // The first row counts as a header if any variable cell (column 0 holds the
                    // respondent ID) does not parse as a number in the file's locale.
                    return lstTokens.Skip(1).Where(l => isheader(l)).Count() > 0;
                }
                else
                {
                    throw new Exception("There was an error attempting to read the header line.");
                }
            }
        }


        #endregion
    }
}
