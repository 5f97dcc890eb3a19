/*
 * Loads a CSV of variable and category rows into two lookups keyed by zero-based variable and
 * category index, one holding labels and one holding numeric values. OpenFile builds the instance,
 * skips an optional header row, and reads rows until the end of the file or an empty row. Any
 * failure on a row becomes an exception that names the row. Query reads both lookups together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.IO;
using BRASATEC.Data.IO;
using Lumen = LumenWorks.Framework.IO.Csv;


namespace BRASATEC.Data.MBC
{
  public class ValuesFile
  {
    /// <summary>
    /// The outer key is the variable and the inner key the category. dicValues gets an entry for
    /// every key added here, so Query can read it without a second check.
    /// </summary>
    private Dictionary<int, Dictionary<int, string>> dicLabels = new Dictionary<int, Dictionary<int, string>>();
    private Dictionary<int, Dictionary<int, double>> dicValues = new Dictionary<int, Dictionary<int, double>>();

    protected ValuesFile()
    {

    }

    public static ValuesFile OpenFile(string strFileName, CultureInfo locale)
    {
      try
      {
        var @this = new ValuesFile();
        using (var reader = CSVFileReader.Open(strFileName, locale))
        {
          var iLineCount = 1;

          try
          {
            //
            // Determine if this is the old file format without a header row.
            //
            var strLine = reader.ReadLine();
            // An empty file lands in the catch below and is reported as a header error.
            if (strLine == null) throw new Exception();

            var dTemp = 0.0;
            // A numeric first field means there is no header, so the reader rewinds to read this
            // row as data. Otherwise the header is consumed and row numbering in messages starts
            // at 2.
            if (double.TryParse(strLine[0], out dTemp))
            {
              reader.SeekToBegin();
            }
            else
            {
              iLineCount = 2;
            }
          }
          catch
          {
            throw new Exception("There was an error attempting to read the header row.");
          }

          while (true)
          {
            string[] line = reader.ReadLine();
            if (line == null || line.Length == 0) break;

            if (line.Length != 3 && line.Length != 4) throw new Exception(string.Format("There are {0} columns on row {1}, however there should be 3 (for dependent variables) or 4 (for independent variables).  Something may be wrong with the file.", line.Length, iLineCount));

            try
            {
              // File numbers are 1-based, so a row starting 3,2 is stored under variable 2,
              // category 1. A repeated pair overwrites the earlier row.
              var iVar = Convert.ToInt32(line[0]) - 1;
              var iCat = Convert.ToInt32(line[1]) - 1;

              if (!@this.dicLabels.ContainsKey(iVar))
              {
                @this.dicLabels[iVar] = new Dictionary<int, string>();
                @this.dicValues[iVar] = new Dictionary<int, double>();
              }

              // Strips surrounding quotes and then collapses doubled quotes, so "x ""y"" z"
              // becomes x "y" z.
              var str = line[2].Trim(new char[] { '"' });
              str = str.Replace("\"\"", "\"");
              @this.dicLabels[iVar][iCat] = str;

              //Treat independent variables different from dependent variables.  Independent variables have values.
              if (line.Length == 4)
                @this.dicValues[iVar][iCat] = Convert.ToDouble(line[3], locale);
              else
                //Dependent variables default to their category index which is just iCat.
                @this.dicValues[iVar][iCat] = (double)iCat;
            }
            catch
            {
              throw new Exception(string.Format("On row {0}, there was an error reading the values.  Please make sure the file is formatted correctly.", iLineCount));
            }

            iLineCount++;
          }
        }

        return @this;
      }
      catch (IOException IOex)
      {
        //Wrap the original exception in a new one with a friendly error message.
        throw new IOException(string.Format("The file '{0}' could not be opened.  It may be open in another application.", strFileName), IOex);
      }
    }

    /// <summary>
    /// Returns false and leaves both ref arguments untouched when the zero-based pair was not
    /// loaded.
    /// </summary>
    public bool Query(
      int iVariable,
      int iCategory,
      ref String strLabel,
      ref double dValue)
    {
      if (!dicLabels.ContainsKey(iVariable))
        return false;

      if (!dicLabels[iVariable].ContainsKey(iCategory))
        return false;

      strLabel = dicLabels[iVariable][iCategory];
      dValue = dicValues[iVariable][iCategory];

      return true;
    }
  }
}
