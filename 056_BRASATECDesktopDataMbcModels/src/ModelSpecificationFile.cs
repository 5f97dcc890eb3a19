/*
 * Reads a CSV file of model specifications into tuples. Each tuple holds a zero-based dependent
 * variable, a zero-based independent variable, a raw coding number and category flags. A header
 * row is skipped only when the first cell of the first record does not parse as a double. Row
 * problems become exceptions naming the reader's Line, and IO failures outside the header read are
 * rewrapped with the file name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using BRASATEC.Files.Readers.Csv;

namespace BRASATEC.Desktop.Data.Mbc.Models
{
    [ExcludeFromCodeCoverage]
    public class ModelSpecificationFile
    {
        /// <summary>
        /// Items are dependent variable, independent variable, coding number and flags, in file row
        /// order.
        /// </summary>
        public Tuple<int, int, int, bool[]>[] Specifications { get; private set; }

        /// <summary>
        /// Protected so that instances come from OpenFile.
        /// </summary>
        protected ModelSpecificationFile()
        {
        }

        /// <summary>
        /// Opens a model specification file and reads its specifications.
        /// </summary>
        /// <param name="strFileName">The filename to open.</param>
        /// <returns>The model specification file holding the specifications that were read.</returns>
        public static ModelSpecificationFile OpenFile(string strFileName, CultureInfo locale)
        {
            try
            {
                List<Tuple<int, int, int, bool[]>> lstSpecifications = new List<Tuple<int, int, int, bool[]>>();

                using (CsvFileReader csv = new CsvFileReader(strFileName, false, locale))
                {
                    // Try to read the header row
                    try
                    {
                        string[] astrValues = csv.ReadRecord();
                        if (astrValues == null)
                        {
                            // An empty file lands in the catch below and is reported as a header
                            // error.
                            throw new Exception();
                        }
                        double dTemp1;
                        // For example, a first row of "1,2,3" is rewound and read as data, while
                        // "Dep,Ind,Coding" is consumed as a header.
                        if (double.TryParse(astrValues[0], out dTemp1))
                        {
                            // If double.TryParse returns true, then we are reading a number, which indicates
                            // no header exists.  So go back to the beginning of the file.
                            csv.SeekToBegin();
                        }
                    }
                    catch
                    {
                        // Any failure here, including an IOException from the reader, surfaces as
                        // this message and so bypasses the IOException rewrap at the end.
                        throw new Exception("There was an error attempting to read the header row.");
                    }

                    // Read records until the end of the file
                    while (true)
                    {
                        string[] astrValues = csv.ReadRecord();
                        // A null or field-less record ends the read.
                        if (astrValues == null || astrValues.Length == 0)
                        {
                            break;
                        }
                        if (astrValues.Length < 3)
                        {
                            // Thrown outside the inner try, so this message reaches the caller
                            // unchanged.
                            throw new Exception(string.Format("There are {0} columns on row {1}, however there should be at least 3 columns.  Something may be wrong with the file.", astrValues.Length, csv.Line));
                        }

                        try
                        {
                            // File values are one-based; a cell of "2" becomes index 1.
                            int iDependentVariable = Convert.ToInt32(astrValues[0]) - 1;
                            int iIndependentVariable = Convert.ToInt32(astrValues[1]) - 1;
                            int iCoding = Convert.ToInt32(astrValues[2]);
                            List<bool> lstCategories = new List<bool>();
                            // Cells after the third are category flags. Blank cells are dropped,
                            // so "1,,0" gives [true, false] and later flags shift left.
                            for (int i = 3; i < astrValues.Length; i++)
                            {
                                string strCategory = astrValues[i].ToLower();
                                if (string.IsNullOrWhiteSpace(strCategory) == false)
                                {
                                    // Only 1, true, t and y, in any case, count as true; "yes" or
                                    // "0" give false.
                                    bool bCategory = strCategory == "1" || strCategory == "true" || strCategory == "t" || strCategory == "y" ? true : false;
                                    lstCategories.Add(bCategory);
                                }
                            }

                            lstSpecifications.Add(new Tuple<int, int, int, bool[]>(iDependentVariable, iIndependentVariable, iCoding, lstCategories.ToArray()));
                        }
                        catch
                        {
                            // Any conversion failure, such as a non-integer in the first three
                            // cells, is reported with the row number.
                            throw new Exception(string.Format("On row {0}, there was an error reading the values.  Please make sure the file is formatted correctly.", csv.Line));
                        }
                    }
                }

                return new ModelSpecificationFile { Specifications = lstSpecifications.ToArray() };
            }
            catch (IOException ioe)
            {
                throw new IOException(string.Format("The file '{0}' could not be opened.  It may be open in another application.", strFileName), ioe);
            }
        }
    }
}
