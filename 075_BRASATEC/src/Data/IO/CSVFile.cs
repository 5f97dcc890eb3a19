/*
 * Reads a delimited text file line by line, splitting each line on the list separator of a chosen
 * culture while leaving separators inside double-quoted fields alone. It also formats header
 * fields for writing in the same style. Instances come from Open, which returns null for a missing
 * file. The reader then moves forward through ReadLine or ReadToEnd, and GetLabels rewinds to
 * inspect the first line, then replays rawLinesRead physical lines to return to where reading
 * stood. Close and Dispose release the underlying stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using System.Globalization;
using BRASATEC.Application;

namespace BRASATEC.Data.IO
{
    public class CSVFile : IDisposable
    {
        /// <summary>
        /// Matches the separator plus any whitespace after it, but only where an even number of
        /// quotes follows to the end of the line, i.e. outside a quoted field. Example with ',': a,
        /// "b,c",d splits into a, "b,c" and d, with the quotes kept in the field.
        /// </summary>
        protected const string strExpressionFormatter = "{0}\\s*(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))";

        public static readonly string FileFilter = "Comma-separated values (*.csv)|*.csv";
        public static readonly string FileExtension = ".csv";

        protected StreamReader reader;
        protected Regex regCSV;
        /// <summary>
        /// Counts physical lines consumed, blank ones included, unlike Line, which counts only
        /// lines returned as fields; GetLabels relies on it to restore the read position.
        /// </summary>
        private int rawLinesRead;

        public string FileName {
            get;
            private set;
        }
        public CultureInfo Locale {
            get;
            private set;
        }
        public int Line {
            get;
            private set;
        }
        public Encoding Encoding {
            get;
            private set;
        }

        protected CSVFile( String strFile, CultureInfo locale )
        {
            try
            {
                FileName = strFile;
                Locale = locale;
                Line = 0;
                // The separator text is inserted into the pattern as is, for example ',' or ';'
                // depending on the culture.
                regCSV = new Regex( string.Format( strExpressionFormatter, Locale.TextInfo.ListSeparator ) );
                reader = new StreamReader( new FileStream( strFile, FileMode.Open, FileAccess.Read, FileShare.Read ) );
                Encoding = reader.CurrentEncoding;
            }
            catch ( IOException e )
            {
                // Only IOException is rewrapped with the file name; other exceptions pass through
                // unchanged.
                throw new IOException( String.Format( "The file '{0}' could not be opened.  It may be open in another application.", strFile ), e );
            }
        }

        public static CSVFile Open( String strFile, CultureInfo locale )
        {
            if ( !File.Exists( strFile ) ) return null;
            return new CSVFile( strFile, locale );
        }

        public void Close()
        {
            reader.Close();
            reader = null;
        }

        public void SeekToBegin()
        {
            // Both the stream position and the reader's buffer must be reset, or buffered text
            // from the old position would be read next; Line is left unchanged.
            reader.BaseStream.Seek( 0, SeekOrigin.Begin );
            reader.DiscardBufferedData();
            rawLinesRead = 0;
        }

        public string[] ReadLine()
        {
            if ( reader.Peek() == -1 ) return null;  // EOF

            string inString = reader.ReadLine();
            rawLinesRead++;
            // A blank or whitespace-only line is treated like end of file, so ReadToEnd stops at
            // the first empty line even if data follows it.
            if ( inString.Trim().Length == 0 ) return null;  // EOF

            Line++;

            return regCSV.Split( inString.Trim() );
        }

        /// <summary>
        /// Reads all lines in a csv file, returning them as 
        /// a jagged array of strings.
        /// Note:  runs for a while, so best to have the prog bar
        /// </summary>
        /// <param name="progress">Prog bar</param>
        /// <returns>a jagged array of strings, or null if the entire file wasn't read.</returns>
        public string[][] ReadToEnd( IProgressMeter progress )
        {
            List<string[]> result = new List<string[]>();
            if (progress != null)
            {
                progress.EnableVisualProgress(false);
                progress.EnableCancel(true);
                progress.Begin();
            }
            string[] arr = ReadLine();
            while ( arr != null ) {
                result.Add( arr );
                arr = ReadLine();
                // Cancellation is checked after each further line is read; once set, the rows
                // gathered so far are discarded and null is returned below.
                if ( progress != null && progress.CheckForCancel() )
                    break; // User aborted
            }
            if ( progress != null ) {
                progress.End();
                if ( progress.CheckForCancel() )
                    return null;
            }
            return result.ToArray();
        }

        public string[] GetLabels()
        {
            // Rewinds to read the first line, then rewinds again and skips as many raw lines as
            // had been read, so the caller's position is kept; the ReadLine call here still adds
            // one to Line.
            int startLines = rawLinesRead;

            SeekToBegin();
            string[] line = ReadLine();

            SeekToBegin();
            for ( int i = 0; i < startLines; i++ )
                reader.ReadLine();
            rawLinesRead = startLines;

            if ( line == null )
                return null;

            for ( int i = 0; i < line.Length; i++)
            {
                double val = 0;
                // The first line counts as labels if any non-blank field fails to parse as a
                // number under the current culture rather than Locale; for example, Price,Qty is
                // returned while 1.5,2 gives null.
                if ( line[i].Trim( ).Length > 0 && !double.TryParse( line[i],out val ))
                    return line;
            }

            return null;
        }

        public void Dispose()
        {
            // Checks for null so Dispose can follow Close without error.
            if ( reader != null )
            {
                reader.Close();
                reader = null;
            }
        }

        public static string FormatHeaderLine( IEnumerable<string> columns, CultureInfo culture, bool bRemoveReturns = true )
        {
            List<string> line = new List<string>( );
            foreach ( string col in columns )
            {
                string fcol = string.Copy( col );
                if ( bRemoveReturns )
                {
                    fcol = fcol.Replace( "\r\n", " " );
                    fcol = fcol.Replace( "\r", " " );
                    fcol = fcol.Replace( "\n", " " );
                }
                // Fields containing a quote or the separator are wrapped in quotes with inner
                // quotes doubled: with ',', say "hi", you becomes "say ""hi"", you".
                if ( fcol.Contains( "\"" ) || fcol.Contains( culture.TextInfo.ListSeparator ) )
                    line.Add( string.Format( "\"{0}\"", fcol.Replace( "\"", "\"\"" ) ) );
                else
                    line.Add( fcol );
            }
            return string.Join( culture.TextInfo.ListSeparator, line.ToArray( ) );
        }


        /// <summary>
        /// Same line-break removal and escaping as FormatHeaderLine, applied to a single column
        /// without joining.
        /// </summary>
        public static string FormatColumnHeader( string col, CultureInfo culture, bool bRemoveReturns = true )
        {
            if ( bRemoveReturns )
            {
                col = col.Replace( "\r\n", " " );
                col = col.Replace( "\r", " " );
                col = col.Replace( "\n", " " );
            }
            if ( col.Contains( "\"" ) || col.Contains( culture.TextInfo.ListSeparator ) )
                return string.Format( "\"{0}\"", col.Replace( "\"", "\"\"" ) );
            return col;
        }
    }
}
