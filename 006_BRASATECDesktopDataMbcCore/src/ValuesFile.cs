/*
 * Reads a CSV file of value labels into two lookups keyed by 0-based variable and category index,
 * one holding label text and one a numeric value. The constructor is protected, so from outside
 * the class hierarchy OpenFile is the way to build an instance. Query then reads both lookups for
 * one variable and category pair.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BRASATEC.Files.Readers.Csv;

namespace BRASATEC.Desktop.Data.Mbc.Core
{
    public class ValuesFile
    {
        protected ValuesFile() { }

        /// <summary>
        /// Both dictionaries are filled together for every row, so a pair found in dicLabels is
        /// also in dicValues, which Query relies on.
        /// </summary>
        private Dictionary<int, Dictionary<int, string>> dicLabels = new Dictionary<int, Dictionary<int, string>>();
        private Dictionary<int, Dictionary<int, double>> dicValues = new Dictionary<int, Dictionary<int, double>>();

        public static ValuesFile OpenFile(string strFileName, CultureInfo locale)
        {
            try
            {
                var vfReturn = new ValuesFile();

                using (var reader = new CsvFileReader(strFileName, false, locale))
                {
                    try
                    {
                        // A missing first record is turned into the header error by the catch
                        // below.
                        var adHeader = reader.ReadRecord();
                        if (adHeader == null)
                        {
                            throw new Exception();
                        }
                        double temp;
                        // A numeric first cell means the first row is data rather than a header,
                        // so the reader is sent back to the start with SeekToBegin.
                        if (double.TryParse(adHeader[0], out temp))
                        {
                            reader.SeekToBegin();
                        }
                    }
                    catch
                    {
                        throw new Exception("There was an error attempting to read the header row.");
                    }
                    while (true)
                    {
                        var adRecords = reader.ReadRecord();
                        // A null or empty record ends the read.
                        if (adRecords == null || adRecords.Length == 0)
                        {
                            break;
                        }
                        // Columns are variable, category and label; a fourth column gives the
                        // numeric value.
                        if (adRecords.Length != 3 && adRecords.Length != 4)
                        {
                            throw new Exception($"There are {adRecords.Length} columns on row {reader.Line}, "
                                + "however there should be 3 (for dependent variables) or 4 (for independent variables).  "
                                + "Something may be wrong with the file.");
                        }
                        try
                        {
                            // File numbering is 1-based; e.g. row "2,3,Red,1.5" stores label "Red"
                            // and value 1.5 under [1][2].
                            var iVariable = Convert.ToInt32(adRecords[0]) - 1;
                            var iCategory = Convert.ToInt32(adRecords[1]) - 1;
                            if (!vfReturn.dicLabels.ContainsKey(iVariable))
                            {
                                vfReturn.dicLabels[iVariable] = new Dictionary<int, string>();
                                vfReturn.dicValues[iVariable] = new Dictionary<int, double>();
                            }
                            // Removes quote characters at both ends, then turns each doubled quote
                            // into a single one.
                            var strLabel = adRecords[2].Trim(new char[] { '"' });
                            strLabel = strLabel.Replace("\"\"", "\"");
                            // A repeated variable and category pair overwrites the earlier row's
                            // label and value.
                            vfReturn.dicLabels[iVariable][iCategory] = strLabel;
                            if (adRecords.Length == 4)
                            {
                                vfReturn.dicValues[iVariable][iCategory] = Convert.ToDouble(adRecords[3], locale);
                            }
                            else
                            {
                                // Without a value column the 0-based category index becomes the
                                // value, e.g. "1,4,Blue" gives 3.0.
                                vfReturn.dicValues[iVariable][iCategory] = (double)iCategory;
                            }
                        }
                        catch
                        {
                            // Any conversion failure, such as a non-numeric index, is rethrown
                            // with the row number, and the original exception is not attached.
                            throw new Exception($"On row {reader.Line}, there was an error reading the values.  "
                                + "Please make sure the file is formatted correctly.");
                        }
                    }
                }

                return vfReturn;
            }
            catch (IOException ex)
            {
                // Only IOException is rewrapped here; the format errors above are plain Exception
                // and pass through unchanged.
                throw new IOException($"The file '{strFileName}' could not be opened.  It may be open in another application.", ex);
            }
        }

        /// <summary>
        /// Takes 0-based indices; on a miss it returns false and leaves both ref arguments as they
        /// were.
        /// </summary>
        public bool Query(int v, int c, ref string strLabel, ref double dValue)
        {
            if (!dicLabels.ContainsKey(v))
            {
                return false;
            }
            if (!dicLabels[v].ContainsKey(c))
            {
                return false;
            }
            strLabel = dicLabels[v][c];
            dValue = dicValues[v][c];
            return true;
        }
    }
}
