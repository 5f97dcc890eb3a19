/*
 * Copies a legacy choice file into a new constant sum choice file, respondent by respondent,
 * optionally replacing each concept's rating with a value from a CSV response file. Convert loads
 * the CSV into a ConstantSumResponses dictionary keyed by respondent number. It then reads each
 * respondent, copies the none option once, prepares every task and adds the respondent to the
 * output. Exceptions raised inside the try block end the conversion and return their message
 * through strResults. Both files are closed afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CoLegacyFileLib;
using System.Windows.Forms;
using BRASATEC.Data.IO;
using System.Globalization;

namespace BRASATEC.Data.CBC
{
    public static class ChoToChsConverter
    {
        /// <summary>
        /// Converts a choice file into a constant sum choice file, taking the
        /// allocations of each task from the response file.
        /// </summary>
        /// <param name="strChs">Path of the constant sum choice file to create</param>
        /// <param name="strCho">Path of the choice file to read</param>
        /// <param name="strResponseFile">Path of the file holding the allocations</param>
        /// <param name="locale">Culture used to read the response file</param>
        /// <param name="strResults">Receives the error message if the conversion fails</param>
        /// <returns>True if the conversion succeeded.</returns>
        public static bool Convert(string strChs, string strCho, string strResponseFile, CultureInfo locale, 
            ref string strResults)
        {
            bool bSuccess = true;

            CoChoiceFileClass cho = new CoChoiceFileClass();
            cho.OpenRead(strCho);

            CoChoiceFileClass chs = new CoChoiceFileClass();
            chs.CreateNew(strChs, ENUM_LEGACY_FILE_ENCODING.Unicode, ENUM_LEGACY_FILE_LINEFEED.Windows);
            chs.SetConstantSumData(true);
            try
            {
                ConstantSumResponses oResponses = null;
                // With an empty response file path no responses are loaded, so the ratings read
                // from the choice file pass through unchanged.
                if(strResponseFile != String.Empty)
                {
                    string strError = string.Empty;
                    oResponses = ConstantSumResponses.ReadSumData(strResponseFile,locale,ref strError);
                    if (oResponses == null)
                    {
                        // ReadSumData signals a data error by returning null with the message in
                        // strError; rethrowing routes that message into strResults through the
                        // catch below.
                        throw new System.Exception(strError);
                    }
                }
                bool bSetNoneOption = false;
                int iRespNum = 0;
                double[] adNoneValue = null;
                int iTasks = 0, iLevels = 0;
                while (cho.ReadNextRespondent(ref iRespNum, ref adNoneValue, ref iTasks, ref iLevels))
                {
                    // The none option is taken from the choice file after its first respondent is
                    // read and is set on the output only once; a dual response none option stops
                    // the conversion.
                    if (!bSetNoneOption)
                    {
                        ENUM_LEGACY_NONE_OPTION eNoneOption = cho.GetNoneOption();
                        if (eNoneOption == ENUM_LEGACY_NONE_OPTION.DualResponse)
                        {
                            throw new System.Exception("Using a dual response none option is not compatible with chip allocation.  Conversion cannot continue.");
                        }
                        chs.SetNoneOption(eNoneOption);
                        bSetNoneOption = true;
                    }
                    // Output order per respondent is PrepRespondent, then PrepTask for each task,
                    // then AddRespondent.
                    chs.PrepRespondent(iRespNum, ref adNoneValue,iTasks,iLevels);
                    // The response index is not reset per task, so values are consumed across the
                    // whole row; with 3 tasks of 4 concepts, task 2's first concept reads value 4
                    // and the last concept reads value 11.
                    int iResponseIndex = 0;
                    for (int i = 0; i < iTasks; i++)
                    {
                        int iLevel = 0;
                        double[] adValue = null;
                        double[] adRating = null;
                        ENUM_LEGACY_DUAL_NONE_RESPONSE nDualResponse = ENUM_LEGACY_DUAL_NONE_RESPONSE.No;
                        int iSubClass = 0;
                        int iGroup = 0;
                        cho.GetTask(i, ref iLevel, ref iLevels, ref adValue, ref adRating,
                            ref nDualResponse, ref iSubClass, ref iGroup);
                        for (int j = 0; j < iLevel; j++)
                        {
                            if (oResponses != null)
                            {
                                // The indexer throws ArgumentException if the respondent is absent
                                // or its row is too short, which ends the conversion with that
                                // message.
                                adRating[j] = oResponses[iRespNum, iResponseIndex++];
                            }
                        }
                        chs.PrepTask(iLevel, iLevels, ref adValue, ref adRating, nDualResponse, iSubClass, iGroup);
                    }
                    chs.AddRespondent();
                }
            }
            catch (System.Exception ex)
            {
                strResults = ex.Message;
                bSuccess = false;
            }
            // Both files are closed whether the conversion succeeded or failed.
            if (cho != null)
            {
                cho.Close();
            }
            if (chs != null)
            {
                chs.Close();
            }
            return bSuccess; 
        }
        /// <summary>
        /// Holds one array of response values per respondent number; it is built only by
        /// ReadSumData.
        /// </summary>
        internal class ConstantSumResponses
        {
            Dictionary<int, double[]> dicRespondents = new Dictionary<int, double[]>();
            /// <summary>
            /// iIdx is zero-based over the values that follow the respondent number column; the
            /// error message reports it one-based.
            /// </summary>
            public double this[int iRespNum, int iIdx]
            {
                get 
                {
                    if (!this.dicRespondents.ContainsKey(iRespNum))
                    {
                        throw new ArgumentException(string.Format("The respondent ({0}) was not found in the response file.", iRespNum));
                    }
                    double[] adRespondent = this.dicRespondents[iRespNum];
                    if (iIdx >= adRespondent.Length)
                    {
                        throw new ArgumentException(string.Format("Respondent {0} is missing a value (#{1}) in the response file.  Please check the file to make sure it is complete.", iRespNum, iIdx + 1));
                    }
                    return adRespondent[iIdx];  
                }
            }

            #region Factory Function

            /// <summary>
            /// File Loader Factory Class
            /// </summary>
            public static ConstantSumResponses ReadSumData(string strFile, CultureInfo locale, ref string strResults)
            {
                ConstantSumResponses oResponses = new ConstantSumResponses();

                // The first block only decides whether the first row is a header; the second block
                // reads data rows.
                CSVFile csv = CSVFile.Open(strFile, locale);
                try
                {
                    // First line may be a header line.  The first row only contains numeric fields.
                    string[] rgsColumns = csv.ReadLine();
                    if (rgsColumns == null)
                    {
                        // An unreadable or empty first row is reported as a header error; this
                        // block throws rather than returning null, and Convert's catch still
                        // reports the message.
                        throw new Exception();
                    }
                    bool bIsHeader = false;
                    // A row is a header if any non-blank field fails double.TryParse, which uses
                    // the current culture rather than locale; "Resp,1,2" is a header because
                    // "Resp" fails.
                    foreach (string strColumn in rgsColumns)
                    {
                        double dColumn = 0;
                        if (strColumn.Trim().Length > 0 && !double.TryParse(strColumn, out dColumn))
                        {
                            bIsHeader = true;
                            break;
                        }
                    }
                    if (!bIsHeader)
                    {
                        // Without a header, the reader rewinds so the first row is read again as
                        // data.
                        csv.SeekToBegin();
                    }
                }
                catch
                {
                    throw new Exception("There was an error attempting to read the header line.");
                }

                try
                {
                    string[] rgsColumns = csv.ReadLine();
                    // Reading stops at end of file or at a row with no fields.
                    while (rgsColumns != null && rgsColumns.Length > 0)
                    {
                        int iCol = 0;
                        // The first column is the respondent number; a non-integer here throws a
                        // FormatException whose message is returned through strResults.
                        int iRespNum = int.Parse(rgsColumns[iCol++]);
                        // Every remaining column becomes a value, and blank fields stay 0; the row
                        // "7,10,,90" gives respondent 7 the values {10, 0, 90}.
                        double[] rgValues = new double[rgsColumns.Length - 1];
                        int iVal = 0;
                        while (iVal < rgValues.Length)
                        {
                            try
                            {
                                rgValues[iVal] = 0;
                                if (rgsColumns[iCol].Trim().Length > 0)
                                {
                                    rgValues[iVal] = double.Parse(rgsColumns[iCol], locale);
                                }
                            }
                            catch (FormatException)
                            {
                                // The reported column number is one-based and counts the
                                // respondent column.
                                throw new FormatException(string.Format("The field '{0}' for respondent {1}, column {2} is not a valid number.", rgsColumns[iCol], iRespNum, iCol + 1));
                            }
                            iVal++;
                            iCol++;
                        }
                        // A repeated respondent number rejects the whole file.
                        if (oResponses.dicRespondents.ContainsKey(iRespNum))
                        {
                            throw new ArgumentException(string.Format("At least two respondents have the same respondent number ({0}).  Please correct this before continuing.", iRespNum));
                        }

                        oResponses.dicRespondents[iRespNum] = rgValues;
                        rgsColumns = csv.ReadLine();
                    }
                }
                catch (Exception ex)
                {
                    // Any data error yields null, with its message in strResults.
                    strResults = ex.Message;
                    return null;
                }
                return oResponses;
            }

            #endregion
        }
    }
}
