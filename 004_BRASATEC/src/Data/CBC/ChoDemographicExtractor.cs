/*
 * Reads respondents one at a time from a .cho file and writes a delimited text file with one row
 * per respondent: the respondent ID, then each demographic value, separated by the culture's list
 * separator. A header row is written just before the first respondent's row, sized from that
 * respondent's demographics. The optional progress meter is started before reading and ended in
 * the finally block, and a cancel request closes and deletes the partial output. Any exception is
 * caught, its message is returned through strResults, and the method returns false.
 */
using System;
using System.IO;
using System.Globalization;
using System.Text;

using BRASATEC.Application;
using BRASATEC.Data.IO;

namespace BRASATEC.Data.CBC
{
    public static class ChoDemographicExtractor
    {
        #region Methods

        /// <summary>
        /// The output file is overwritten, not appended, and written as ASCII, so characters
        /// outside ASCII become '?'. A cancelled run still returns true.
        /// </summary>
        public static bool Extract(string strCho, string strDemoFile, CultureInfo culture, IProgressMeter progress, ref string strResults)
        {
            var bResults = true;
            LegacyChoFile cho = null;
            try
            {
                cho = LegacyChoFile.OpenFile(strCho);
                using (StreamWriter writer = new StreamWriter(strDemoFile, false, ASCIIEncoding.ASCII))
                {
                    // Set on the first respondent only, so an empty .cho produces an empty file
                    // with no header.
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
                                // The writer is closed first so its handle is released before the
                                // file is deleted; the using block's later Dispose on the closed
                                // writer does nothing more.
                                writer.Close();
                                File.Delete(strDemoFile);
                                break;
                            }
                        }

                        //  Build ...
                        StringBuilder line = new StringBuilder();

                        //  Headers ...
                        if (!bFirst)
                        {
                            bFirst = true;

                            line.Append("RespondentNumber");
                            if (resp.Demographics != null)
                            {
                                // Column names count from 1: two demographics give
                                // RespondentNumber, Variable1, Variable2. Later respondents with a
                                // different count get rows of a different width.
                                var iCol = 1;
                                foreach (double d in resp.Demographics)
                                {
                                    line.AppendFormat("{0}Variable{1}", culture.TextInfo.ListSeparator, iCol++);
                                }
                            }
                            line.AppendLine();
                        }

                        //  RespondentID
                        line.Append(resp.RespondentID);

                        //  Variable content ...
                        if (resp.Demographics != null)
                        {
                            foreach (double e in resp.Demographics)
                            {
                                var d = (double)e;
                                // Values are formatted with the passed culture, so the decimal
                                // mark matches the culture that supplies the list separator.
                                line.AppendFormat(culture, "{0}{1}", culture.TextInfo.ListSeparator, d);
                            }
                        }

                        //  Write the line
                        writer.WriteLine(line.ToString());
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
