/*
 * Flattens each respondent's choice tasks into one CSV row per concept: the respondent ID,
 * one-based task and concept numbers, each attribute value, and the response for that concept. A
 * quick check rejects files whose none option is DualResponse before the file is opened. The
 * header's attribute columns come from the first respondent's first task. Progress, cancellation
 * and error reporting follow the demographic extractor's pattern: cancel deletes the partial file,
 * and an exception's message goes to strResults with a false result.
 */
using System;
using System.IO;
using System.Globalization;
using System.Text;

using BRASATEC.Application;
using BRASATEC.Data.IO;

namespace BRASATEC.Data.CBC
{
    public static class ChoToCSVConverter
    {
        #region Methods

        /// <summary>
        /// The output path comes first and the .cho path second. The CSV is overwritten and written
        /// as ASCII.
        /// </summary>
        public static bool Convert(string strCsv, string strCho, CultureInfo locale, IProgressMeter progress, ref string strResults)
        {
            var bResults = true;
            LegacyChoFile cho = null;
            try
            {
                // Checked before OpenFile, so a rejected file leaves no output; the thrown message
                // reaches strResults through the catch below.
                if (LegacyChoFile.GetQuickNoneOption(strCho) == ChoiceTaskNoneOption.DualResponse)
                {
                    throw new Exception("Using a dual response none option is not compatible with single CSV file layouts.  Conversion cannot continue.");
                }
                cho = LegacyChoFile.OpenFile(strCho);
                using (StreamWriter writer = new StreamWriter(strCsv, false, ASCIIEncoding.ASCII))
                {
                    var bFirst = false;

                    if (progress != null)
                    {
                        progress.EnableCancel(true);
                        progress.EnableVisualProgress(false);
                        progress.Begin();
                    }

                    CBCRespondent resp = null;
                    while (cho.ReadNextRespondent(out resp))
                    {
                        if (progress != null)
                        {
                            if (progress.CheckForCancel())
                            {
                                writer.Close();
                                File.Delete(strCsv);
                                break;
                            }
                        }

                        //  Headers ...

                        if (!bFirst)
                        {
                            bFirst = true;

                            writer.Write("RespondentNumber{0}Task{0}Concept", locale.TextInfo.ListSeparator);
                            int attrCount = 0;
                            // If the first respondent has no tasks, attrCount stays 0 and the
                            // header holds only RespondentNumber, Task, Concept and Response.
                            if (resp.NumTasks > 0) { attrCount = resp.Tasks[0].NumAttributes; }
                            for (int i = 0; i < attrCount; i++)
                            {
                                writer.Write("{0}Attribute{1}", locale.TextInfo.ListSeparator, i + 1);
                            }
                            writer.WriteLine("{0}Response", locale.TextInfo.ListSeparator);
                        }

                        // Example: respondent 12 with 2 tasks of 3 concepts each gives 6 rows, and
                        // with a comma list separator the row for task 2, concept 1 starts
                        // '12,2,1'. Concepts is indexed [concept, attribute].
                        for (int i = 0; i < resp.NumTasks; i++)
                        {
                            for (int j = 0; j < resp.Tasks[i].NumConcepts; j++)
                            {
                                //  Fixed content ...

                                writer.Write(resp.RespondentID);
                                writer.Write("{0}{1}{0}{2}", locale.TextInfo.ListSeparator, i + 1, j + 1);

                                //  Variable content ...

                                for (int k = 0; k < resp.Tasks[i].NumAttributes; k++)
                                {
                                    writer.Write("{0}{1}", locale.TextInfo.ListSeparator, resp.Tasks[i].Concepts[j, k]);
                                }

                                //  Last bit ...

                                writer.WriteLine("{0}{1}", locale.TextInfo.ListSeparator, resp.Tasks[i].Responses[j]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                strResults = ex.Message;
                bResults = false;
            }
            finally
            {
                if (cho != null && cho.IsOpen) { cho.Close(); }
                if (progress != null) { progress.End(); }
            }
            return bResults;
        }

        #endregion
    }
}
