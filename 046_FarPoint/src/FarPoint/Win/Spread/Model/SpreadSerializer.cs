/*
 * Moves sheet content between a SheetView and delimited text, XML and HTML. Incoming text either
 * goes through the LoadTextFile overloads, which all end in PasteTextIntoSheet, or through
 * PasteText and PasteTextWithOptions, which end in PasteTextToModels. Both split the text with
 * SplitTextRows and SplitFields, or with the tab parser ParseDelimitedRows, then write each field
 * into the data, header or footer models, parsing it with the cell's formatter unless unformatted
 * is set. Outgoing text is built by BuildSheetText and BuildRangeText, which quote values holding
 * delimiters so the same splitters can read them back. XML goes through
 * ISerializeSupport.Deserialize and the Serializer helpers, HTML export is found by reflection,
 * and several long operations show the wait cursor while they run.
 */
using System;
using System.Collections;
using System.Text;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System.Collections.Generic;
using System.Reflection;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// SpreadSerializer serializes or deserializes data or an entire spreadsheet to or from the specified XML file.
    /// </summary>
	public class SpreadSerializer
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadSerializer"/> class.
        /// </summary>
        public SpreadSerializer()
		{
		}

        /// <summary>
		/// Loads the text file into the sheet specified by sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="fileName">The file name of the text file.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
		/// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        /// <param name="flags">Options that control how the text is loaded.</param>
        public static void LoadTextFile(SheetView sheetView, string fileName, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, TextFileFlags flags)
        {
            // Each TextFileFlags bit becomes one bool of the long overload: Unformatted becomes
            // unformatted, IncludeFooter becomes includeFooter and SaveFormulas becomes
            // loadFormulas. Encoding.GetEncoding(0) gives the system's default code page encoding,
            // so a file in another encoding has to go through an overload that takes an explicit
            // encoding.
            LoadTextFile(sheetView, fileName, (flags & TextFileFlags.Unformatted) > 0, includeHeaders, (flags & TextFileFlags.IncludeFooter) > 0, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0), (flags & TextFileFlags.SaveFormulas) > 0);
        }

        /// <summary>
		/// Loads the text file from control's stream into the sheet specified by sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="stream">The stream contais the text data.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
        /// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        /// <param name="encoding">The encoding used to encode the string.</param>
        /// <param name="flags">Options that control how the text is loaded.</param>
        public static void LoadTextFile(SheetView sheetView, Stream stream, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, TextFileFlags flags)
        {
            // Same flag mapping as the file-name overload, but the caller's encoding is used. The
            // stream is read to its end and the StreamReader is then closed, which also closes the
            // stream the caller passed in.
            LoadTextFile(sheetView, stream, (flags & TextFileFlags.Unformatted) > 0, includeHeaders, (flags & TextFileFlags.IncludeFooter) > 0, rowDelimiter, columnDelimiter, cellDelimiter, encoding, (flags & TextFileFlags.SaveFormulas) > 0);
        }

        /// <summary>
        /// Loads the text data into the sheet specified by sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text data.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
        /// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        /// <param name="data">The text data that is to be loaded into the sheetView.</param>
        /// <param name="flags">Options that control how the text is loaded.</param>
        public static void LoadTextFile(SheetView sheetView, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, string data, TextFileFlags flags)
        {
            // Here the text is already in memory, so no reader is involved. The chain ends in
            // PasteTextIntoSheet with a null range, so the whole sheet is cleared and refilled.
            LoadTextFile(sheetView, (flags & TextFileFlags.Unformatted) > 0, includeHeaders, (flags & TextFileFlags.IncludeFooter) > 0, rowDelimiter, columnDelimiter, cellDelimiter, data, (flags & TextFileFlags.SaveFormulas) > 0);
        }

        /// <summary>
		/// Loads the text file into the sheet specified odsv sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="fileName">The file name of the text file.</param>
        /// <param name="unformatted">Specifies whether the load will contain the formatted text.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
		/// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void LoadTextFile(SheetView sheetView, string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)        
        {
            // The older overloads fill in the remaining arguments step by step: includeFooter
            // false here, and the system default code page one step further down.
            LoadTextFile(sheetView, fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter);
        }

        /// <summary>
		/// Loads the text file into the sheet specified odsv sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="fileName">The file name of the text file.</param>
        /// <param name="unformatted">Specifies whether the load will contain the formatted text.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="includeFooter">Indicates whether the last rows of the text are loaded into the column footer.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
		/// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void LoadTextFile(SheetView sheetView, string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter)        
        {
            // Supplies the default code page encoding before reaching the overload that takes one.
            LoadTextFile(sheetView, fileName, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0));
        }

        /// <summary>
		/// Loads the text file into the sheet specified odsv sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="fileName">The file name of the text file.</param>
        /// <param name="unformatted">Specifies whether the load will contain the formatted text.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
		/// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        /// <param name="encoding">The encoding used to encode the string.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void LoadTextFile(SheetView sheetView, string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            // Only includeFooter is added here; the encoding is passed through.
            LoadTextFile(sheetView, fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, encoding);
        }

        /// <summary>
		/// Loads the text file into the sheet specified odsv sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="fileName">The file name of the text file.</param>
        /// <param name="unformatted">Specifies whether the load will contain the formatted text.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="includeFooter">Indicates whether the last rows of the text are loaded into the column footer.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
		/// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        /// <param name="encoding">The encoding used to encode the string.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void LoadTextFile(SheetView sheetView, string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            // Along the file-name chain loadFormulas defaults to false, unlike the stream and
            // string chains, which pass true. A cell starting with '=' then goes through the value
            // path instead of becoming a formula.
            LoadTextFile(sheetView, fileName, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, encoding, false);
        }

        /// <summary>
		/// Loads the text file into the sheet specified odsv sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="fileName">The file name of the text file.</param>
        /// <param name="unformatted">Specifies whether the load will contain the formatted text.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
		/// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        /// <param name="encoding">The encoding used to encode the string.</param>
        /// <param name="loadFormulas">Indicates whether to load the formulas in the text file.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void LoadTextFile(SheetView sheetView, string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool loadFormulas) 
        {
            // The explicit loadFormulas is kept and includeFooter is set to false.
            LoadTextFile(sheetView, fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, encoding, loadFormulas);
        }

        /// <summary>
		/// Loads the text file into the sheet specified odsv sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="fileName">The file name of the text file.</param>
        /// <param name="unformatted">Specifies whether the load will contain the formatted text.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="includeFooter">Indicates whether the last rows of the text are loaded into the column footer.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
		/// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        /// <param name="encoding">The encoding used to encode the string.</param>
        /// <param name="loadFormulas">Indicates whether to load the formulas in the text file.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void LoadTextFile(SheetView sheetView, string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool loadFormulas)
        {
            // The whole file is read into memory at once and handed to the string overload. The
            // reader is closed only after the load returns normally.
            try
            {
                // The file is opened with the given encoding. If the file starts with a byte order
                // mark, StreamReader may detect a different encoding from it.
                StreamReader sr = new StreamReader(fileName, encoding);
                LoadTextFile(sheetView, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, sr.ReadToEnd(), loadFormulas);                
                sr.Close();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
		/// Loads the text file from control's stream into the sheet specified odsv sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="stream">The stream contais the text data.</param>
        /// <param name="unformatted">Specifies whether the load will contain the formatted text.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
		/// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void LoadTextFile(SheetView sheetView, Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            // Stream chain: includeFooter is added as false, then the default code page further
            // down.
            LoadTextFile(sheetView, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter);
        }

        /// <summary>
		/// Loads the text file from control's stream into the sheet specified odsv sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="stream">The stream contais the text data.</param>
        /// <param name="unformatted">Specifies whether the load will contain the formatted text.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="includeFooter">Indicates whether the last rows of the text are loaded into the column footer.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
		/// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void LoadTextFile(SheetView sheetView, Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            // The default code page is supplied here, as in the file-name chain.
            LoadTextFile(sheetView, stream, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0));
        }

        /// <summary>
		/// Loads the text file from control's stream into the sheet specified odsv sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="stream">The stream contais the text data.</param>
        /// <param name="unformatted">Specifies whether the load will contain the formatted text.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
		/// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        /// <param name="encoding">The encoding used to encode the string.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void LoadTextFile(SheetView sheetView, Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            // An explicit encoding is kept and includeFooter is set to false.
            LoadTextFile(sheetView, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, encoding);
        }

        /// <summary>
		/// Loads the text file from control's stream into the sheet specified odsv sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="stream">The stream contais the text data.</param>
        /// <param name="unformatted">Specifies whether the load will contain the formatted text.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="includeFooter">Indicates whether the last rows of the text are loaded into the column footer.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
		/// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        /// <param name="encoding">The encoding used to encode the string.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void LoadTextFile(SheetView sheetView, Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            // The stream chain turns formula loading on by default, so '=' cells become formulas
            // whenever the target model supports expressions.
            LoadTextFile(sheetView, stream, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, encoding, true);
        }


        /// <summary>
		/// Loads the text file from control's stream into the sheet specified odsv sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="stream">The stream contais the text data.</param>
        /// <param name="unformatted">Specifies whether the load will contain the formatted text.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
		/// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        /// <param name="encoding">The encoding used to encode the string.</param>
        /// <param name="loadFormulas">Indicates whether to load the formulas in the text file.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void LoadTextFile(SheetView sheetView, Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool loadFormulas)
        {
            LoadTextFile(sheetView, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, encoding, loadFormulas);
        }

        /// <summary>
		/// Loads the text file from control's stream into the sheet specified odsv sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="stream">The stream contais the text data.</param>
        /// <param name="unformatted">Specifies whether the load will contain the formatted text.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="includeFooter">Indicates whether the last rows of the text are loaded into the column footer.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
		/// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        /// <param name="encoding">The encoding used to encode the string.</param>
        /// <param name="loadFormulas">Indicates whether to load the formulas in the text file.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void LoadTextFile(SheetView sheetView, Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter,
			string cellDelimiter, Encoding encoding, bool loadFormulas)
        {
            try
            {
                // The StreamReader is closed after loading, which also closes the caller's stream.
                // If an exception is thrown, the Close call is skipped and the exception is
                // rethrown unchanged.
                StreamReader sr = new StreamReader(stream, encoding);
				LoadTextFile(sheetView, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, sr.ReadToEnd(), loadFormulas);
				sr.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Loads the text data data into the sheet specified odsv sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
		/// <param name="unformatted">Specifies whether to load unformatted.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
        /// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        /// <param name="data">The text data that is to be loaded into the sheetView.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void LoadTextFile(SheetView sheetView, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, string data)
        {
            // String chain: includeFooter is set to false before the next step.
            LoadTextFile(sheetView, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, data);
        }

        /// <summary>
        /// Loads the text data data into the sheet specified odsv sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
		/// <param name="unformatted">Specifies whether to load unformatted.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="includeFooter">Indicates whether the last rows of the text are loaded into the column footer.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
        /// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        /// <param name="data">The text data that is to be loaded into the sheetView.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void LoadTextFile(SheetView sheetView, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, string data)
        {
            // The string chain also defaults loadFormulas to true.
            LoadTextFile(sheetView, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, data, true);
        }
        /// <summary>
        /// Loads the text data data into the sheet specified odsv sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
		/// <param name="unformatted">Specifies whether to load unformatted.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
        /// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        /// <param name="data">The text data that is to be loaded into the sheetView.</param>
        /// <param name="loadFormulas">Indicates whether to load the formulas in the text file.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void LoadTextFile(SheetView sheetView, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter,
			string cellDelimiter, string data, bool loadFormulas)
        {
            // An explicit loadFormulas is kept and includeFooter is set to false.
            LoadTextFile(sheetView, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, data, loadFormulas);
        }

        /// <summary>
        /// Loads the text data data into the sheet specified odsv sheetView.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
		/// <param name="unformatted">Specifies whether to load unformatted.</param>
        /// <param name="includeHeaders">Specifies the type of header rows included in the text file.</param>
        /// <param name="includeFooter">Indicates whether the last rows of the text are loaded into the column footer.</param>
        /// <param name="rowDelimiter">The row delimiter.</param>
        /// <param name="columnDelimiter">The column delimiter.</param>
        /// <param name="cellDelimiter">Specifies the cell delimiter in the text file.</param>
        /// <param name="data">The text data that is to be loaded into the sheetView.</param>
        /// <param name="loadFormulas">Indicates whether to load the formulas in the text file.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void LoadTextFile(SheetView sheetView, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter,
			string cellDelimiter, string data, bool loadFormulas)
        {
			// A null range makes PasteTextIntoSheet treat this as a whole-sheet replacement: the
			// sheet is cleared, the models grow to fit the text, and the header and footer options
			// are honored.
			PasteTextIntoSheet(sheetView, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, data, loadFormulas, null);
        }

        /// <summary>
        /// Writes delimited text into a sheet. With a null range the sheet is cleared, and leading
        /// text rows and columns can fill the column header, row header and sheet corner. Trailing
        /// rows can fill the column footer. With a range, only that range is cleared and filled,
        /// and the header options are ignored. A RowCount or ColumnCount of -1 lets the paste run
        /// past the range in that direction. Each nonempty field becomes a formula, a raw string,
        /// or a value parsed by the cell's formatter.
        /// </summary>
        internal static void PasteTextIntoSheet(SheetView sheetView, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, 
			string cellDelimiter, string data, bool loadFormulas, CellRange range)
        {
            // One StyleInfo is passed to every GetCompositeInfo call below instead of allocating
            // one per cell.
            StyleInfo si = new StyleInfo();
			bool isRangeNull = false;
			// isRangeNull holds range != null, so from here on it is true exactly when a target
			// range was given.
			isRangeNull = (range != null);
			bool lastColumnIsInfinite = false;
			bool lastRowIsInfinite = false;
			int startRow = 0;
			int startColumn = 0;

			if (isRangeNull)
			{
				// A count of -1 marks an open-ended direction: rows may be added past the range as
				// the text requires. The paste then starts at range.Row, or at 0 when Row is also
				// -1. startRow and startColumn are read only in this open-ended case; bounded
				// ranges use range.Row and range.Column directly.
				if (range.RowCount == -1)
				{
					lastRowIsInfinite = true;
					if (range.Row == -1)
					{
						startRow = 0;
					}
					else
					{
						startRow = range.Row;
					}
				}
				// Columns follow the same -1 rule as rows. An open column range starts at
				// range.Column, or at 0 when Column is -1.
				if (range.ColumnCount == -1)
				{
					lastColumnIsInfinite = true;
					if (range.Column == -1)
					{
						startColumn = 0;
					}
					else
					{
						startColumn = range.Column;
					}
				}
			}

			// Header loading needs a whole-sheet load. With a range, all three flags stay false
			// and the text goes into the data area only.
			bool includeCellHeaders = includeHeaders == IncludeHeaders.ColumnHeadersCustomOnly && isRangeNull == false;
			bool includeRowHeaders = includeHeaders == IncludeHeaders.RowHeadersCustomOnly && isRangeNull == false;
			bool includeBothHeaders = includeHeaders == IncludeHeaders.BothCustomOnly && isRangeNull == false;

            int i, startRowIndex, startColIndex;
			startRowIndex = 0;
            int row, col;
            string[] textRow, textCells;
            // The current cursor is saved here so it can be put back at the end of the method.
            Cursor current = System.Windows.Forms.Cursor.Current;

            // set default delimiters if necessary
            if (string.IsNullOrEmpty(columnDelimiter))
            {
                // Empty delimiters fall back to tab, CRLF and double quote. BuildSheetText uses
                // the same defaults, so text saved with the defaults loads back with the defaults.
                columnDelimiter = "\t";
            }
            if (string.IsNullOrEmpty(rowDelimiter))
            {
                rowDelimiter = "\r\n";
            }
            if (string.IsNullOrEmpty(cellDelimiter))
            {
                cellDelimiter = "\"";
            }

            // The wait cursor is shown only if it is not already showing.
            if (current != Cursors.WaitCursor)
                Cursor.Current = Cursors.WaitCursor;

			// With a range, only its cells are cleared. Otherwise the whole sheet is cleared, and
			// the call is skipped when the sheet has no rows or no columns.
			if(isRangeNull)
				sheetView.ClearRange(range.Row, range.Column, range.RowCount, range.ColumnCount, true);
			else if(sheetView.RowCount != 0 && sheetView.ColumnCount != 0)
				sheetView.ClearRange(-1, -1, -1, -1, true);


            // remove trailing row delimiter if any
            if (data.EndsWith(rowDelimiter))
            {
                // With the CRLF delimiter, a trailing delimiter would make SplitTextRows return an
                // empty last row. With includeFooter that empty row would take one of the footer
                // rows.
                data = data.Remove(data.Length - rowDelimiter.Length, rowDelimiter.Length);
            }

			// With a range, its RowCount caps how many rows are split off, and -1 means no cap.
			// For example, a cap of 2 on the rows a, b, c returns a and b only.
			textRow = SplitTextRows(data, rowDelimiter, columnDelimiter, cellDelimiter, isRangeNull ? range.RowCount : -1);

			string[] textRowsFooter = null;
			
            if (includeFooter)
            {
                // The footer takes the last ColumnFooterRowCount text rows, and only when there
                // are more text rows than footer rows. Five rows with two footer rows give three
                // data rows and two footer rows; two rows with two footer rows all stay data.
                if (textRow.Length > sheetView.ColumnFooterRowCount)
                {
                    ArrayList rowData = new ArrayList();
                    ArrayList footerData = new ArrayList();
                    for (int k = 0; k < textRow.Length; k++)
                    {
                        // Rows at index Length - ColumnFooterRowCount or later belong to the
                        // footer; earlier rows stay in textRow.
                        if (k >= textRow.Length - sheetView.ColumnFooterRowCount)
                        {
                            footerData.Add(textRow[k]);
                        }
                        else
                        {
                            rowData.Add(textRow[k]);
                        }
                    }
                    textRow = (string[])rowData.ToArray(typeof(string));
                    textRowsFooter = (string[])footerData.ToArray(typeof(string));

                }
            }
            
			// BothCustomOnly is handled by setting both single flags, so the code below only tests
			// includeCellHeaders and includeRowHeaders.
			if (includeBothHeaders)
				includeCellHeaders = includeRowHeaders = true;

            
            // The first ColumnHeaderDataModel.RowCount text rows go to the column header.
            // Afterwards startRowIndex is set to that count, so the data loop starts after them.
            if (includeCellHeaders)
            {
                for (i = 0; i < textRow.Length && i < sheetView.ColumnHeaderDataModel.RowCount; i++)
                {
                    // Header rows are split with no column cap, because header loading only
                    // happens without a range.
                    textCells = SplitFields(textRow[i], rowDelimiter, columnDelimiter, cellDelimiter, -1);

                    if (includeRowHeaders)
                    {
                        // With row headers, each header text row holds the sheet-corner cells
                        // first and then the column-header cells. The data model is widened to
                        // hold the second part: 7 fields with 2 row-header columns need at least 5
                        // data columns.
                        if (sheetView.DataModel.ColumnCount < textCells.Length - sheetView.RowHeaderDataModel.ColumnCount) 
                            sheetView.DataModel.ColumnCount = textCells.Length - sheetView.RowHeaderDataModel.ColumnCount;

						// The leading fields of a header row sit above the row headers, so they go
						// to the sheet corner at the same row and column.
						for (col = 0; col < Math.Min(sheetView.RowHeaderColumnCount, textCells.Length); col++)
						{
							if (textCells[col] != null && textCells[col].Length > 0)
							{
								// With formula loading on and a corner model that supports
								// expressions, a leading '=' marks a formula. The '=' is stripped,
								// and any exception from SetFormula is swallowed, leaving that
								// cell unset.
								if (loadFormulas && (sheetView.SheetCornerDataModel as IExpressionSupport) != null && textCells[col].StartsWith("="))
								{
									try
									{
										((IExpressionSupport)sheetView.SheetCornerDataModel).SetFormula(i, col, textCells[col].Substring(1));
									}
									catch (Exception) {}
								}
								else
								{
									if (unformatted)
									{
										sheetView.SheetCornerDataModel.SetValue(i, col, textCells[col]);
									}
									else
									{
										// The alternating index is the header row number modulo
										// AltRowCount, so the formatter comes from the same
										// composite style the sheet uses for that row. With a
										// formatter the text is parsed; without one the raw string
										// is stored.
										sheetView.SheetCornerStyleModel.GetCompositeInfo(i, col, (i % sheetView.SheetCornerStyleModel.AltRowCount), si);
										if (si.Formatter != null)
										{
											sheetView.SheetCornerDataModel.SetValue(i, col, si.Formatter.Parse(textCells[col]));
											// When both the formatter and the style model support
											// parse formats, the format the formatter reports for
											// this cell is recorded on the cell's style.
											if (si.Formatter is IParseFormatSupport && sheetView.SheetCornerStyleModel is IParseFormatSupport)
											{
												IParseFormatSupport dmodel = (IParseFormatSupport)si.Formatter;
												IParseFormatSupport smodel = (IParseFormatSupport)sheetView.SheetCornerStyleModel;
												string parseFormat = string.Empty;
												IFormatProvider iformat = null;
												dmodel.GetParseFormat(i, col, ref parseFormat, ref iformat);
												smodel.SetParseFormat(i, col, parseFormat, iformat);
											}
										}
										else
											sheetView.SheetCornerDataModel.SetValue(i, col, textCells[col]);
									}
								}
							}
						}

                        // Column-header fields start after the row-header columns. Text column col
                        // maps to view column col minus the row-header column count, then to the
                        // model column behind that view column.
                        for (col = sheetView.RowHeaderDataModel.ColumnCount; col < textCells.Length; col++)
                        {
                            if (textCells[col] != null && textCells[col].Length > 0)
                            {
                                // The view-to-model mapping lets the text land in the model column
                                // that shows at that view position.
                                startColIndex = sheetView.GetModelColumnFromViewColumn(col - sheetView.RowHeaderDataModel.ColumnCount);
                                if (loadFormulas && (sheetView.ColumnHeaderDataModel as IExpressionSupport) != null && textCells[col].StartsWith("="))
                                {
                                    try
                                    {
                                        ((IExpressionSupport)sheetView.ColumnHeaderDataModel).SetFormula(i, startColIndex, textCells[col].Substring(1));
                                    }
                                    catch (Exception) { }
                                }
                                else
                                {
                                    if (unformatted)
                                    {
                                        sheetView.ColumnHeaderDataModel.SetValue(i, startColIndex, textCells[col]);
                                    }
                                    else
                                    {
                                        sheetView.ColumnHeaderStyleModel.GetCompositeInfo(i, startColIndex, (i % sheetView.ColumnHeaderStyleModel.AltRowCount), si);
                                        if (si.Formatter != null)
                                        {
                                            sheetView.ColumnHeaderDataModel.SetValue(i, startColIndex, si.Formatter.Parse(textCells[col]));
                                            if (si.Formatter is IParseFormatSupport && sheetView.ColumnHeaderStyleModel is IParseFormatSupport)
                                            {
                                                IParseFormatSupport dmodel = (IParseFormatSupport)si.Formatter;
                                                IParseFormatSupport smodel = (IParseFormatSupport)sheetView.ColumnHeaderStyleModel;
                                                string parseFormat = string.Empty;
                                                IFormatProvider iformat = null;
                                                dmodel.GetParseFormat(i, startColIndex, ref parseFormat, ref iformat);
                                                smodel.SetParseFormat(i, startColIndex, parseFormat, iformat);
                                            }
                                        }
                                        else
                                            sheetView.ColumnHeaderDataModel.SetValue(i, startColIndex, textCells[col]);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without row headers, every field of a header row is a column-header
                        // cell, and the data model is widened to the row's field count.
                        if (sheetView.DataModel.ColumnCount < textCells.Length)
                            sheetView.DataModel.ColumnCount = textCells.Length;

                        for (col = 0; col < textCells.Length; col++)
                        {
                            if (textCells[col] != null && textCells[col].Length > 0)
                            {
                                startColIndex = sheetView.GetModelColumnFromViewColumn(col);
                                if (loadFormulas && (sheetView.ColumnHeaderDataModel as IExpressionSupport) != null && textCells[col].StartsWith("="))
                                {
                                    try
                                    {
                                        ((IExpressionSupport)sheetView.ColumnHeaderDataModel).SetFormula(i, startColIndex, textCells[col].Substring(1));
                                    }
                                    catch (Exception) { }
                                }
                                else
                                {
                                    if (unformatted)
                                    {
                                        sheetView.ColumnHeaderDataModel.SetValue(i, startColIndex, textCells[col]);
                                    }
                                    else
                                    {
                                        sheetView.ColumnHeaderStyleModel.GetCompositeInfo(i, startColIndex, (i % sheetView.ColumnHeaderStyleModel.AltRowCount), si);
                                        if (si.Formatter != null)
                                        {
                                            sheetView.ColumnHeaderDataModel.SetValue(i, startColIndex, si.Formatter.Parse(textCells[col]));
                                            if (si.Formatter is IParseFormatSupport && sheetView.ColumnHeaderStyleModel is IParseFormatSupport)
                                            {
                                                IParseFormatSupport dmodel = (IParseFormatSupport)si.Formatter;
                                                IParseFormatSupport smodel = (IParseFormatSupport)sheetView.ColumnHeaderStyleModel;
                                                string parseFormat = string.Empty;
                                                IFormatProvider iformat = null;
                                                dmodel.GetParseFormat(i, startColIndex, ref parseFormat, ref iformat);
                                                smodel.SetParseFormat(i, startColIndex, parseFormat, iformat);
                                            }
                                        }
                                        else
                                            sheetView.ColumnHeaderDataModel.SetValue(i, startColIndex, textCells[col]);
                                    }
                                }
                            }
                        }
                    }
                }
                // The data loop below starts after the rows just used for the column header.
                startRowIndex = sheetView.ColumnHeaderDataModel.RowCount;
            }

			// A bounded range grows the data model to reach the range's last row and column. For
			// example, Row 5 with RowCount 3 needs at least 8 rows.
			if (isRangeNull)
			{
				if (!lastRowIsInfinite && sheetView.DataModel.RowCount < range.Row + range.RowCount)
					sheetView.DataModel.RowCount = range.Row + range.RowCount;
				if (!lastColumnIsInfinite && sheetView.DataModel.ColumnCount < range.Column + range.ColumnCount)
					sheetView.DataModel.ColumnCount = range.Column + range.ColumnCount;
			}

			bool rowCountGrown = false;
			// Whole-sheet loads and open-ended row ranges grow the row count to fit the text.
			if (lastRowIsInfinite || range == null)
			{
				if (sheetView.DataModel.RowCount < textRow.Length)
				{
					// Column-header rows are part of textRow, so they are subtracted: 10 text rows
					// with 1 header row give 9 data rows.
					sheetView.DataModel.RowCount = (includeCellHeaders) ? textRow.Length - sheetView.ColumnHeaderDataModel.RowCount : textRow.Length;
					rowCountGrown = true;
				}
			}
			// When nothing grew above, a range still needs RowCount to reach range.Row +
			// range.RowCount.
			if (!rowCountGrown && isRangeNull)
			{
				sheetView.DataModel.RowCount = sheetView.DataModel.RowCount < (range.RowCount + range.Row) ? range.RowCount + range.Row : sheetView.DataModel.RowCount;
			}
            
            // i counts pasted rows from 0, while row indexes textRow past any header rows. Each
            // text row is split with the range's ColumnCount as the cap, or with no cap when there
            // is no range.
            for (i = 0, row = startRowIndex; row < textRow.Length; row++, i++)
            {
                textCells = SplitFields(textRow[row], rowDelimiter, columnDelimiter, cellDelimiter, isRangeNull ? range.ColumnCount : -1);
				// if we are pasting to a range, choose the correct row and correct column as we index through textRow and textCells
				int activeRow = isRangeNull ? (i + (lastRowIsInfinite ? startRow : range.Row)) : i; 
                // startRowIndex is reused here as the model row behind the target view row. With a
                // range at Row 4, the third text row (i = 2) goes to view row 6.
                startRowIndex = sheetView.GetModelRowFromViewRow(activeRow);

                // With row headers, the leading RowHeaderDataModel.ColumnCount fields of each text
                // row fill the row header of that row.
                if (includeRowHeaders)
                {
                    for (col = 0; col < textCells.Length && col < sheetView.RowHeaderDataModel.ColumnCount; col++)
                    {
                        if (textCells[col] != null && textCells[col].Length > 0)
                        {
                            if (loadFormulas && (sheetView.RowHeaderDataModel as IExpressionSupport) != null && textCells[col].StartsWith("="))
                            {
                                try
                                {
                                    ((IExpressionSupport)sheetView.RowHeaderDataModel).SetFormula(startRowIndex, col, textCells[col].Substring(1));
                                }
                                catch (Exception) { }
                            }
                            else
                            {
                                if (unformatted)
                                {
                                    sheetView.RowHeaderDataModel.SetValue(startRowIndex, col, textCells[col]);
                                }
                                else
                                {
                                    // Row-header and data styles use the target view row, not the
                                    // text row index, for the alternating index.
                                    sheetView.RowHeaderStyleModel.GetCompositeInfo(startRowIndex, col, (activeRow % sheetView.RowHeaderStyleModel.AltRowCount), si);
                                    if (si.Formatter != null)
                                    {
                                        sheetView.RowHeaderDataModel.SetValue(startRowIndex, col, si.Formatter.Parse(textCells[col]));
                                        if (si.Formatter is IParseFormatSupport && sheetView.RowHeaderStyleModel is IParseFormatSupport)
                                        {
                                            IParseFormatSupport dmodel = (IParseFormatSupport)si.Formatter;
                                            IParseFormatSupport smodel = (IParseFormatSupport)sheetView.RowHeaderStyleModel;
                                            string parseFormat = string.Empty;
                                            IFormatProvider iformat = null;
                                            dmodel.GetParseFormat(startRowIndex, col, ref parseFormat, ref iformat);
                                            smodel.SetParseFormat(startRowIndex, col, parseFormat, iformat);
                                        }
                                    }
                                    else
                                        sheetView.RowHeaderDataModel.SetValue(startRowIndex, col, textCells[col]);
                                }
                            }
                        }
                    }
                    // Fields after the row-header columns are data. The data model is widened so
                    // they fit.
                    if (sheetView.RowHeaderDataModel.ColumnCount < textCells.Length)
                    {
                        if (sheetView.DataModel.ColumnCount < textCells.Length - sheetView.RowHeaderDataModel.ColumnCount)
                            sheetView.DataModel.ColumnCount = textCells.Length - sheetView.RowHeaderDataModel.ColumnCount;

						// Stops before activeRow + 1 could overflow when the row count grows
						// below.
						if (activeRow > int.MaxValue - 1)
							break;
						// added check for dynamically added rows, infinite row handling
						if (sheetView.DataModel.RowCount <= activeRow && lastRowIsInfinite)
						{
							sheetView.DataModel.RowCount = activeRow + 1;
						}
						// The model row is looked up again after the possible growth above.
						startRowIndex = sheetView.GetModelRowFromViewRow(activeRow);

                        for (col = sheetView.RowHeaderDataModel.ColumnCount; col < textCells.Length; col++)
                        {
                            if (textCells[col] != null && textCells[col].Length > 0)
                            {
                                startColIndex = sheetView.GetModelColumnFromViewColumn(col - sheetView.RowHeaderDataModel.ColumnCount);

                                if (loadFormulas && (sheetView.DataModel as IExpressionSupport) != null && textCells[col].StartsWith("="))
                                {
                                    try
                                    {
                                        ((IExpressionSupport)sheetView.DataModel).SetFormula(startRowIndex, startColIndex, textCells[col].Substring(1));
                                    }
                                    catch (Exception) { }
                                }
                                else
                                {
                                    if (unformatted)
                                    {
                                        sheetView.DataModel.SetValue(startRowIndex, startColIndex, textCells[col]);
                                    }
                                    else
                                    {
                                        // The composite style of the target data cell supplies the
                                        // formatter, using the target view row's alternating
                                        // index.
                                        sheetView.StyleModel.GetCompositeInfo(startRowIndex, startColIndex, (activeRow % sheetView.StyleModel.AltRowCount), si);
										if (si.Formatter != null)
										{
											// The formatter's parse format is read before Parse
											// and written back afterwards. The format the
											// formatter reports after parsing is stored on this
											// cell's style instead, so the shared formatter goes
											// on to the next cell with the setting it had before.
											string parseStringFormat = string.Empty;
											IFormatProvider parseStringIFormat = null;

											IParseFormatSupport loadedFormatter = null;
											if (si.Formatter is IParseFormatSupport && sheetView.StyleModel is IParseFormatSupport)
											{
												loadedFormatter = (IParseFormatSupport)si.Formatter;
												loadedFormatter.GetParseFormat(-1, -1, ref parseStringFormat, ref parseStringIFormat);
											}

                                            // The formatter turns the text into the stored value.
                                            // The parse-format bookkeeping around this call does
                                            // not change what is stored.
                                            sheetView.DataModel.SetValue(startRowIndex, startColIndex, si.Formatter.Parse(textCells[col]));

                                            // set the parse format for all new cells so that number data loaded is formatted properly
                                            if (loadedFormatter != null)
                                            {
                                                IParseFormatSupport smodel = (IParseFormatSupport)sheetView.StyleModel;
                                                string parseFormat = string.Empty;
                                                IFormatProvider iformat = null;
                                                loadedFormatter.GetParseFormat(startRowIndex, startColIndex, ref parseFormat, ref iformat);
                                                // Order matters: the post-parse format is read
                                                // first, then the formatter is reset. Swapping these
                                                // two steps would copy the saved format onto the
                                                // cell instead of the detected one.
                                                loadedFormatter.SetParseFormat(-1, -1, parseStringFormat, parseStringIFormat);
                                                smodel.SetParseFormat(startRowIndex, startColIndex, parseFormat, iformat);
                                            }
                                        }
                                        else
                                        {

                                            sheetView.DataModel.SetValue(sheetView.GetModelRowFromViewRow(i), sheetView.GetModelColumnFromViewColumn(col - sheetView.RowHeaderDataModel.ColumnCount), textCells[col]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
					// Without a range, or with open-ended columns, the column count grows to the
					// field count. A bounded range already grew the model to its last column
					// above.
					if ((isRangeNull == false || lastColumnIsInfinite) && sheetView.DataModel.ColumnCount < textCells.Length)
						sheetView.DataModel.ColumnCount = textCells.Length;
					
					for (col = 0; col < textCells.Length; col++)
                    {
                        // The target view column is the range's first column plus the text column.
                        // Column 3 puts the second field (col 1) into view column 4; without a
                        // range it is col itself.
                        int activeColumn = isRangeNull ? ((lastColumnIsInfinite ? startColumn : range.Column) + col) : col;

						// Open-ended columns grow one at a time as fields reach past the end.
						if (sheetView.DataModel.ColumnCount <= activeColumn && lastColumnIsInfinite)
						{
							sheetView.DataModel.ColumnCount = activeColumn + 1;
						}
														
						// The model column is looked up after any growth, so a freshly added
						// column is valid.
						startColIndex = sheetView.GetModelColumnFromViewColumn(activeColumn);

                        // Empty fields are not written, so those cells keep the empty state
                        // ClearRange gave them.
                        if (textCells[col] != null && textCells[col].Length > 0)
                        {
                            if (loadFormulas && (sheetView.DataModel as IExpressionSupport) != null && textCells[col].StartsWith("="))
                            {
                                try
                                {
                                    ((IExpressionSupport)sheetView.DataModel).SetFormula(startRowIndex, startColIndex, textCells[col].Substring(1));
                                }
                                catch (Exception) { }
                            }
                            else
                            {
                                if (unformatted)
                                {
                                    sheetView.DataModel.SetValue(startRowIndex, startColIndex, textCells[col]);
                                }
                                else
                                {
                                    sheetView.StyleModel.GetCompositeInfo(startRowIndex, startColIndex, (activeRow % sheetView.StyleModel.AltRowCount), si);
									if (si.Formatter != null)
									{
										string parseStringFormat = string.Empty;
										IFormatProvider parseStringIFormat = null;

										IParseFormatSupport loadedFormatter = null;
										if (si.Formatter is IParseFormatSupport && sheetView.StyleModel is IParseFormatSupport)
										{
											loadedFormatter = (IParseFormatSupport)si.Formatter;
											loadedFormatter.GetParseFormat(-1, -1, ref parseStringFormat, ref parseStringIFormat);
										}

                                        sheetView.DataModel.SetValue(startRowIndex, startColIndex, si.Formatter.Parse(textCells[col]));

										if (loadedFormatter != null)
										{
											IParseFormatSupport smodel = (IParseFormatSupport)sheetView.StyleModel;
											string parseFormat = string.Empty;
											IFormatProvider iformat = null;
											loadedFormatter.GetParseFormat(activeRow, activeColumn, ref parseFormat, ref iformat);
											// The same save, parse and restore steps as in the
											// row-header branch, except that the formatter is
											// reset after the cell's style has been set.
											smodel.SetParseFormat(startRowIndex, sheetView.GetModelColumnFromViewColumn(activeColumn), parseFormat, iformat);
											loadedFormatter.SetParseFormat(-1, -1, parseStringFormat, parseStringIFormat);
										}
									}
									else
                                        sheetView.DataModel.SetValue(startRowIndex, startColIndex, textCells[col]);
                                }
                            }
                        }
                    }
                }
            }
            // if include footer is true, the remaining rows of the text are
            // parsed into cells and set to the column footer data model
            if (includeFooter)
            {
                // Footer rows are the tail split off before the data loop. At most
                // ColumnFooterDataModel.RowCount of them are written.
                if (textRowsFooter != null && textRowsFooter.Length != 0)
                {
                    // Footer row i of the text goes to footer row i; text footer rows beyond the
                    // footer's row count are dropped.
                    for (i = 0; i < textRowsFooter.Length && i < sheetView.ColumnFooterDataModel.RowCount; i++)
                    {
                        textCells = SplitFields(textRowsFooter[i], rowDelimiter, columnDelimiter, cellDelimiter, -1);

                        if (includeRowHeaders)
                        {
                            
                            // With row headers, the leading row-header fields of a footer row are
                            // not written anywhere. The rest map to data columns after subtracting
                            // the row-header column count.
                            if (sheetView.DataModel.ColumnCount < textCells.Length - sheetView.RowHeaderDataModel.ColumnCount)
                                sheetView.DataModel.ColumnCount = textCells.Length - sheetView.RowHeaderDataModel.ColumnCount;
                            
                            for (col = sheetView.RowHeaderDataModel.ColumnCount; col < textCells.Length; col++)
                            {
                                if (textCells[col] != null && textCells[col].Length > 0)
                                {
                                    startColIndex = sheetView.GetModelColumnFromViewColumn(col - sheetView.RowHeaderDataModel.ColumnCount);

                                    if (loadFormulas && (sheetView.ColumnFooterDataModel as IExpressionSupport) != null && textCells[col].StartsWith("="))
                                    {
                                        try
                                        {
                                            ((IExpressionSupport)sheetView.ColumnFooterDataModel).SetFormula(i, startColIndex, textCells[col].Substring(1));
                                        }
                                        catch (Exception) { }
                                    }
                                    else
                                    {
                                        if (unformatted)
                                        {
                                            sheetView.ColumnFooterDataModel.SetValue(i, startColIndex, textCells[col]);
                                        }
                                        else
                                        {
                                            sheetView.ColumnFooterStyleModel.GetCompositeInfo(i, startColIndex, (i % sheetView.ColumnFooterStyleModel.AltRowCount), si);
                                            if (si.Formatter != null)
                                            {
                                                sheetView.ColumnFooterDataModel.SetValue(i, startColIndex, si.Formatter.Parse(textCells[col]));

                                                if (si.Formatter is IParseFormatSupport && sheetView.ColumnFooterStyleModel is IParseFormatSupport)
                                                {
                                                    IParseFormatSupport dmodel = (IParseFormatSupport)si.Formatter;
                                                    IParseFormatSupport smodel = (IParseFormatSupport)sheetView.ColumnFooterStyleModel;
                                                    string parseFormat = string.Empty;
                                                    IFormatProvider iformat = null;
                                                    dmodel.GetParseFormat(i, startColIndex, ref parseFormat, ref iformat);
                                                    smodel.SetParseFormat(i, startColIndex, parseFormat, iformat);
                                                }
                                            }
                                            else
                                                sheetView.ColumnFooterDataModel.SetValue(i, startColIndex, textCells[col]);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without row headers, every field of a footer row maps to the data
                            // column of the same view index.
                            if (sheetView.DataModel.ColumnCount < textCells.Length)
                                sheetView.DataModel.ColumnCount = textCells.Length;

                            for (col = 0; col < textCells.Length; col++)
                            {
                                if (textCells[col] != null && textCells[col].Length > 0)
                                {
                                    startColIndex = sheetView.GetModelColumnFromViewColumn(col);
                                    if (loadFormulas && (sheetView.ColumnFooterDataModel as IExpressionSupport) != null && textCells[col].StartsWith("="))
                                    {
                                        try
                                        {
                                            ((IExpressionSupport)sheetView.ColumnFooterDataModel).SetFormula(i, startColIndex, textCells[col].Substring(1));
                                        }
                                        catch (Exception) {}
                                    }
                                    else
                                    {
                                        if (unformatted)
                                        {
                                            sheetView.ColumnFooterDataModel.SetValue(i, startColIndex, textCells[col]);
                                        }
                                        else
                                        {
                                            sheetView.ColumnFooterStyleModel.GetCompositeInfo(i, startColIndex, (i % sheetView.ColumnFooterStyleModel.AltRowCount), si);
                                            if (si.Formatter != null)
                                            {
                                                sheetView.ColumnFooterDataModel.SetValue(i, startColIndex, si.Formatter.Parse(textCells[col]));
                                                if (si.Formatter is IParseFormatSupport && sheetView.ColumnFooterStyleModel is IParseFormatSupport)
                                                {
                                                    IParseFormatSupport dmodel = (IParseFormatSupport)si.Formatter;
                                                    IParseFormatSupport smodel = (IParseFormatSupport)sheetView.ColumnFooterStyleModel;
                                                    string parseFormat = string.Empty;
                                                    IFormatProvider iformat = null;
                                                    dmodel.GetParseFormat(i, startColIndex, ref parseFormat, ref iformat);
                                                    smodel.SetParseFormat(i, startColIndex, parseFormat, iformat);
                                                }
                                            }
                                            else
                                                sheetView.ColumnFooterDataModel.SetValue(i, startColIndex, textCells[col]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Restores the cursor saved at the start.
            System.Windows.Forms.Cursor.Current = current;
        }
                
        /// <summary>
        /// A WorksheetDataModel gets its five-argument SetValue with both extra flags false. Any
        /// other model gets the plain interface call.
        /// </summary>
        private static void SetModelValue(ISheetDataModel model, int row, int column, object value)
        {
            var dataModel = model as WorksheetDataModel;
            if (dataModel != null)
                dataModel.SetValue(row, column, value, false, false);
            else
                model.SetValue(row, column, value);
        }

        /// <summary>
        /// Plain paste: formulas are not loaded and hidden rows and columns are not skipped.
        /// </summary>
        internal static void PasteText(SheetView sheetView, int row, int column, int rowCount, int columnCount,
            bool unformatted, bool rowHeaders, bool columnHeaders, bool includeFooter,
            string data, string rowDelimiter, string columnDelimiter, string cellDelimiter,
            bool growRows, bool growColumns, bool ignoreReadOnly)
        {
            PasteTextWithOptions(sheetView, row, column, rowCount, columnCount, unformatted, rowHeaders, columnHeaders, includeFooter, data, rowDelimiter, columnDelimiter, cellDelimiter, growRows, growColumns, ignoreReadOnly, false, false);
        }

        internal static void PasteTextWithOptions(SheetView sheetView, int row, int column, int rowCount, int columnCount,
            bool unformatted, bool rowHeaders, bool columnHeaders, bool includeFooter,
            string data, string rowDelimiter, string columnDelimiter, string cellDelimiter,
            bool growRows, bool growColumns, bool ignoreReadOnly, bool loadFormulas, bool skipHidden)
        {
            // parseAsTabText is always true here, so the delimiter arguments do not control how
            // the text is split (see PasteTextToModels). rowDelimiter is still used to trim a
            // trailing delimiter.
            PasteTextToModels(sheetView, row, column, rowCount, columnCount, unformatted, rowHeaders, columnHeaders, includeFooter, data, rowDelimiter, columnDelimiter, cellDelimiter, growRows, growColumns, ignoreReadOnly, loadFormulas, skipHidden, true);
        }

        /// <summary>
        /// Pastes text into one target model, starting at view cell (row, column). rowCount and
        /// columnCount bound the paste unless growRows or growColumns let it run on and enlarge the
        /// model. Each cell's style decides how its text is parsed and whether the cell is skipped
        /// as locked, static or read-only. Parse errors are reported through the focused SpreadView
        /// when there is one.
        /// </summary>
        internal static void PasteTextToModels(SheetView sheetView, int row, int column, int rowCount, int columnCount,
            bool unformatted, bool rowHeaders, bool columnHeaders, bool includeFooter,
            string data, string rowDelimiter, string columnDelimiter, string cellDelimiter,
            bool growRows, bool growColumns, bool ignoreReadOnly, bool loadFormulas, bool skipHidden, bool parseAsTabText)
        {
            string[] textRows, textCells;
            string text, formula;
            int cellIndex, rowIndex, viewRow, viewColumn, modelRow, modelColumn;
            ISheetDataModel dataModel;
            ISheetStyleModel styleModel;
            object value = null;
            string parseFormat = null;
            IFormatProvider formatProvider = null;
            int hiddenRows = 0;
            int hiddenColumns = 0;
            SpreadView focusedView = null;

            // The focused view is used only to raise InvalidCellData errors. When no view of this
            // sheet has focus, invalid cells are silently skipped.
            if (sheetView != null)
            {
                foreach (SpreadView view in sheetView.SpreadViews)
                {
                    if (view.Owner.Focused)
                    {
                        focusedView = view;
                        break;
                    }
                }
            }

            // Null text pastes nothing.
            if (data == null)
                return;

            // The first true flag wins: row headers, then column headers, then the footer,
            // otherwise the data area. Every cell of one call goes to that single model.
            if (rowHeaders)
            {
                dataModel = sheetView.RowHeaderDataModel;
                styleModel = sheetView.RowHeaderStyleModel;
            }
            else if (columnHeaders)
            {
                dataModel = sheetView.ColumnHeaderDataModel;
                styleModel = sheetView.ColumnHeaderStyleModel;
            }
            else if (includeFooter)
            {
                dataModel = sheetView.ColumnFooterDataModel;
                styleModel = sheetView.ColumnFooterStyleModel;
            }
            else
            {
                dataModel = sheetView.DataModel;
                styleModel = sheetView.StyleModel;
            }

            // remove trailing row delimiter if any
            if ((rowHeaders || columnHeaders || includeFooter) && data.EndsWith(rowDelimiter, StringComparison.Ordinal))
            {
                // Header and footer text loses one final row delimiter, so the row parser does not
                // return an extra empty row past the last header or footer row.
                data = data.Substring(0, data.Length - rowDelimiter.Length);
            }

            // ReadTextAsTabRows keeps quoted fields together even when they contain line breaks.
            // The other path uses the configurable delimiters.
            if (parseAsTabText)
                textRows = ReadTextAsTabRows(data, rowDelimiter, columnDelimiter, cellDelimiter);
            else
                textRows = SplitTextRows(data, rowDelimiter, columnDelimiter, cellDelimiter, -1);

            // The loop ends when the text rows run out, or, unless growRows is set, when viewRow
            // leaves the row window.
            for (rowIndex = 0, viewRow = row; rowIndex < textRows.Length && (growRows || viewRow < row + rowCount); rowIndex++, viewRow++)
            {
                if (skipHidden)
                {
                    // skipHidden moves viewRow past rows that are hidden or zero high, and each
                    // skipped row widens the window by one. With growRows, row 0, count 3 and row
                    // 1 hidden, three text rows go to rows 0, 2 and 3 in a sheet of at least four
                    // rows.
                    int sheetRowCount = sheetView.RowCount;
                    for (; viewRow < sheetRowCount && (!sheetView.GetRowVisible(viewRow) || sheetView.GetRowHeight(viewRow) == 0); viewRow++)
                    {
                        hiddenRows++;
                    }
                    if (viewRow >= sheetRowCount || viewRow >= row + rowCount + hiddenRows)
                        break;
                }

                // The model grows once for all remaining text rows. At view row 10, with rowIndex
                // 1 of 4 text rows, the model gets 13 rows.
                if (growRows && viewRow >= dataModel.RowCount)
                    dataModel.RowCount = viewRow + textRows.Length - rowIndex;

                // In tab mode each row string is parsed again into fields. Those fields still
                // carry their quotes until RemoveCellSurroundsIfAny below.
                if (parseAsTabText)
                    textCells = ParseFirstRow(textRows[rowIndex], rowDelimiter, columnDelimiter, cellDelimiter);
                else
                    textCells = SplitFields(textRows[rowIndex], rowDelimiter, columnDelimiter, cellDelimiter, -1);

                RalraNo spread = sheetView.RalraNo;
                // When the owning RalraNo exists and lacks the Style legacy flag, cells without a
                // cell type fall back to UniversalCellType for parsing.
                bool useNumberFormat = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
                ICellType defaultCellType = useNumberFormat ? UniversalCellType.Instance : null;

                // The column loop mirrors the row loop: it ends when the fields run out or,
                // without growColumns, at column + columnCount.
                for (viewColumn = column, cellIndex = 0; cellIndex < textCells.Length && (growColumns || viewColumn < column + columnCount); viewColumn++, cellIndex++)
                {
                    IFormatter formatter;
                    ICellType cellType;
                    bool locked, restoreParseFormat;
                    UniversalCellType universalCellType;

                    if (skipHidden)
                    {
                        int sheetColumnCount = sheetView.ColumnCount;
                        // Hidden or zero-width columns are skipped in the same way, and each skip
                        // widens the column window by one.
                        for (; viewColumn < sheetColumnCount && (!sheetView.GetColumnVisible(viewColumn) || sheetView.GetColumnWidth(viewColumn) == 0); viewColumn++)
                        {
                            hiddenColumns++;
                        }
                        if (viewColumn >= sheetColumnCount || viewColumn >= column + columnCount + hiddenColumns)
                            break;
                    }

                    // The columns grow once for the rest of this row's fields, as the rows do
                    // above.
                    if (growColumns && viewColumn >= dataModel.ColumnCount)
                        dataModel.ColumnCount = viewColumn + textCells.Length - cellIndex;

                    text = textCells[cellIndex];
                    // A formula is detected on the raw field, before surrounding quotes are
                    // removed, so a field that starts with a quote is never a formula.
                    if (loadFormulas && text != null && text.StartsWith("="))
                        formula = text.Substring(1);
                    else
                        formula = null;

                    // Tab-mode fields lose their quotes here: the field "a""b" becomes a"b.
                    if (parseAsTabText)
                        text = RemoveCellSurroundsIfAny(text);

                    // Row headers keep the column index and map only the row. Column headers and
                    // the footer keep the row and map only the column. Data cells map both.
                    if (rowHeaders)
                    {
                        modelRow = sheetView.GetModelRowFromViewRow(viewRow);
                        modelColumn = viewColumn;
                    }
                    else if (columnHeaders || includeFooter)
                    {
                        modelRow = viewRow;
                        modelColumn = sheetView.GetModelColumnFromViewColumn(viewColumn);
                    }
                    else
                    {
                        modelRow = sheetView.GetModelRowFromViewRow(viewRow);
                        modelColumn = sheetView.GetModelColumnFromViewColumn(viewColumn);
                    }

                    // A negative model index skips the cell.
                    if (modelRow < 0 || modelColumn < 0)
                        continue;

                    formatter = null;
                    cellType = null;
                    locked = false;
                    // Worksheet style models are read through the composite StyleFormat and the
                    // CellPainter helpers. Other style models are read through StyleInfo, using
                    // the view row's alternating index.
                    if (styleModel is WorksheetStyleModel)
                    {
                        GrapeCity.Spreadsheet.StyleFormat style = ((WorksheetStyleModel)styleModel).GetCompositeStyleFormat(modelRow, modelColumn, -1, false, false);
                        formatter = global::CellPainter.GetFormatter(ref style);
                        cellType = global::CellPainter.GetCellType(ref style);
                        // A cell with no cell type gets the default type, and also the default
                        // formatter when it has none. Without the number-format mode both defaults
                        // are null.
                        if (cellType == null)
                        {
                            cellType = defaultCellType;
                            if (formatter == null)
                                formatter = defaultCellType;
                        }
                        locked = global::CellPainter.IsLocked(ref style, useNumberFormat);
                    }
                    else
                    {
                        StyleInfo si = new StyleInfo();
                        styleModel.GetCompositeInfo(modelRow, modelColumn, viewRow % styleModel.AltRowCount, si);
                        formatter = si.Formatter;
                        cellType = si.CellType;
                        locked = si.Locked;
                    }

                    // Locked cells are skipped only while the sheet is protected.
                    if (locked && sheetView.Protect)
                        continue;

                    // Static or read-only cell types are skipped unless ignoreReadOnly is set.
                    if (!ignoreReadOnly
                        && ((cellType is IStaticSupport && ((IStaticSupport)cellType).Static)
                            || (cellType is IReadOnlySupport && ((IReadOnlySupport)cellType).ReadOnly)))
                        continue;

                    // A cell sitting exactly one past the current end grows the model by one row
                    // or column.
                    if (growColumns && viewColumn == dataModel.ColumnCount)
                        dataModel.ColumnCount = viewColumn + 1;
                    if (growRows && viewRow == dataModel.RowCount)
                        dataModel.RowCount = viewRow + 1;

                    restoreParseFormat = false;
                    universalCellType = formatter as UniversalCellType;
                    if (formula == null)
                    {
                        // Text is parsed unless unformatted is set. A three-state CheckBoxCellType
                        // is parsed even when unformatted is set.
                        if (!unformatted || (cellType is CheckBoxCellType && ((CheckBoxCellType)cellType).ThreeState))
                        {
                            string savedParseFormat = string.Empty;
                            IFormatProvider savedFormatProvider = null;
                            if (formatter != null)
                            {
                                // UniversalCellType is left out of parse-format handling. It
                                // reports a built-in number format index instead, and a nonzero
                                // index is applied to the worksheet cell.
                                bool supportsParseFormat = formatter is IParseFormatSupport && styleModel is IParseFormatSupport && universalCellType == null;
                                restoreParseFormat = supportsParseFormat;
                                if (supportsParseFormat)
                                    ((IParseFormatSupport)formatter).GetParseFormat(-1, -1, ref savedParseFormat, ref savedFormatProvider);

                                if (universalCellType != null)
                                {
                                    int builtInFormatIndex;
                                    value = universalCellType.ParseEditText(text, sheetView.Worksheet, out builtInFormatIndex);
                                    if (builtInFormatIndex != 0)
                                    {
                                        sheetView.Worksheet.Cells[modelRow, modelColumn].ApplyNumberFormat(GrapeCity.Spreadsheet.BuiltInNumberFormats.GetBuiltInNumberFormat(builtInFormatIndex, null));
                                    }
                                }
                                else
                                {
                                    value = formatter.Parse(text);
                                }

                                // A failed parse (null from nonempty text), or a value the cell
                                // type rejects, raises InvalidCellData through the focused view.
                                // RaiseErrorWithDefaults is tried first, and RaiseEditError is
                                // used when it returns false. The cell then continues to the steps
                                // below. Without a focused view the cell is skipped.
                                if ((value == null && text != null && text.Length > 0) || (cellType != null && !cellType.IsValid(value)))
                                {
                                    if (focusedView == null)
                                        continue;
                                    if (!focusedView.Owner.RaiseErrorWithDefaults(focusedView, true, EditError.InvalidCellData, viewRow, viewColumn, "Invalid cell data.", null, false))
                                        focusedView.Owner.RaiseEditError(focusedView, EditError.InvalidCellData, viewRow, viewColumn);
                                }
                            }
                            else
                            {
                                // Without a formatter the raw text is the value.
                                value = text;
                            }

                            // Reads the format detected while parsing into parseFormat and
                            // formatProvider, then puts the formatter's saved format back. The
                            // detected format is stored on the cell at the end.
                            if (restoreParseFormat && universalCellType == null)
                            {
                                ((IParseFormatSupport)formatter).GetParseFormat(-1, -1, ref parseFormat, ref formatProvider);
                                ((IParseFormatSupport)formatter).SetParseFormat(-1, -1, savedParseFormat, savedFormatProvider);
                            }
                        }
                        else
                        {
                            value = text;
                        }
                    }
                    else
                    {
                        value = text;
                    }

                    // Outside formula loading, an empty string is stored as null.
                    if (!loadFormulas || formula == null)
                    {
                        if (string.Empty.Equals(value))
                            value = null;
                    }

                    // Any exception while writing one cell is swallowed, so one bad cell does not
                    // stop the paste.
                    try
                    {
                        // Formulas go to SetFormula without the '='. If the model has no
                        // expression support, the '=' text is stored as a value instead.
                        if (formula != null && dataModel is IExpressionSupport)
                        {
                            ((IExpressionSupport)dataModel).SetFormula(modelRow, modelColumn, formula);
                        }
                        else
                        {
                            // Number, currency and percent cells only take a value that parsed and
                            // that IsValid accepts, so text that failed to parse leaves them
                            // unchanged. Empty text is always written, as null, and every other
                            // cell type takes whatever value was produced.
                            if ((value == null && string.IsNullOrEmpty(text))
                                || (!(cellType is NumberCellType) && !(cellType is CurrencyCellType) && !(cellType is PercentCellType))
                                || ((value != null || text.Length <= 0) && cellType.IsValid(value)))
                            {
                                // A TextCellType with non-normal character casing stores
                                // cellType.Format(value) rather than the value itself.
                                if (cellType is TextCellType && ((TextCellType)cellType).CharacterCasing != CharacterCasing.Normal)
                                    SetModelValue(dataModel, modelRow, modelColumn, cellType.Format(value));
                                else
                                    SetModelValue(dataModel, modelRow, modelColumn, value);
                            }

                            // Text and IFormatter2 cell types also check the raw text and raise
                            // the same error. Without a focused view, the continue skips the
                            // parse-format step below.
                            if (cellType is TextCellType || cellType is IFormatter2)
                            {
                                if (!cellType.IsValid(text))
                                {
                                    if (focusedView == null)
                                        continue;
                                    if (!focusedView.Owner.RaiseErrorWithDefaults(focusedView, true, EditError.InvalidCellData, viewRow, viewColumn, "Invalid cell data.", null, false))
                                        focusedView.Owner.RaiseEditError(focusedView, EditError.InvalidCellData, viewRow, viewColumn);
                                }
                            }

                            // Stores the detected parse format on this cell's style, so the style
                            // matches the parsed value.
                            if (!unformatted && restoreParseFormat && universalCellType == null)
                                ((IParseFormatSupport)styleModel).SetParseFormat(modelRow, modelColumn, parseFormat, formatProvider);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
         
        /// <summary>
        /// With saveInvisible, BuildSheetText receives true, which makes it drop rows that the
        /// sheet's RowFilter filters out.
        /// </summary>
        internal static bool SaveTextFile(SheetView sheetView, int startRow, int startColumn, int rowCount, int columnCount, 
            string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, 
            string rowDelimiter, string columnDelimiter, string cellDelimiter, bool formulaSurround, 
            Encoding encoding, bool saveFormulas, bool saveInvisible)
        {
            // Without saveInvisible the export goes through WriteTextFile, which calls
            // BuildSheetText with saveInvisible false.
            if (!saveInvisible)
                return WriteTextFile(sheetView, startRow, startColumn, rowCount, columnCount, fileName, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, formulaSurround, encoding, saveFormulas);

            try
            { 
                // Append is false, so an existing file is replaced.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, false, encoding);
                sw.Write(BuildSheetText(sheetView, startRow, startColumn, rowCount, columnCount, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, formulaSurround, saveFormulas, true));
                sw.Close();
                sw.Dispose();
            }
            catch (Exception)
            {
                throw;
            }
            return true;
        }


        /// <summary>
        /// Stream version of SaveTextFile. The writer is flushed but not closed, so the caller's
        /// stream stays open and is positioned after the text.
        /// </summary>
        internal static bool SaveTextStream(SheetView sheetView, int startRow, int startColumn, int rowCount, int columnCount,
            System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter,
            string rowDelimiter, string columnDelimiter, string cellDelimiter, bool formulaSurround, 
            Encoding encoding, bool saveFormulas, bool saveInvisible)
        {
            if (!saveInvisible)
                return WriteTextToStream(sheetView, startRow, startColumn, rowCount, columnCount, stream, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, formulaSurround, encoding, saveFormulas);

            try
            {
                System.IO.StreamWriter sw = new System.IO.StreamWriter(stream, encoding);
                sw.Write(BuildSheetText(sheetView, startRow, startColumn, rowCount, columnCount, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, formulaSurround, saveFormulas, saveInvisible));
                sw.Flush();
            }
            catch (Exception)
            {
                throw;
            }
            return true;
        }


        /// <summary>
        /// Clipboard text never includes the footer and never skips filtered rows. It is built by
        /// the same code as file text, so copied text can be pasted back through the same
        /// splitters.
        /// </summary>
        internal static string GetClipboardText(SheetView sheetView, int startRow, int startColumn, int rowCount, int columnCount, 
            bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool formulaSurround, bool saveFormulas)
        {
            return BuildSheetText(sheetView, startRow, startColumn, rowCount, columnCount, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, formulaSurround, saveFormulas, false);
        }

        /// <summary>
        /// The text is built in memory first and written in one call; append is false, so the file
        /// is replaced.
        /// </summary>
        internal static bool WriteTextFile(SheetView sheetView, int startRow, int startColumn, int rowCount,
          int columnCount, string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter,
          string rowDelimiter, string columnDelimiter, string cellDelimiter, bool formulaSurround,
          Encoding encoding, bool saveFormulas)
        {
            try
            {
                System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, false, encoding);
                sw.Write(BuildSheetText(sheetView, startRow, startColumn, rowCount, columnCount, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, formulaSurround, saveFormulas, false));
                sw.Close();
                sw.Dispose();
            }
            catch (Exception)
            {
                throw;
            }
            return true;
        }

        /// <summary>
        /// Same as SaveTextStream without row filtering. The stream is flushed and left open.
        /// </summary>
        internal static bool WriteTextToStream(SheetView sheetView, int startRow, int startColumn, int rowCount, int columnCount,
          System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter,
          string rowDelimiter, string columnDelimiter, string cellDelimiter, bool formulaSurround,
          Encoding encoding, bool saveFormulas)
        {
            try
            {
				StreamWriter sw = new System.IO.StreamWriter(stream, encoding);
                sw.Write(BuildSheetText(sheetView, startRow, startColumn, rowCount, columnCount, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, formulaSurround, saveFormulas, false));
                sw.Flush();
            }
            catch (Exception)
            {
                throw;
            }
            return true;
        }

        /// <summary>
        /// Builds the text of a range, with optional column-header rows above, row-header fields at
        /// the start of each row, and footer rows below. -1 for startRow or startColumn means every
        /// row or column. The range is trimmed to the used area when the data model reports one,
        /// then widened again where header or footer cells hold values beyond it.
        /// </summary>
        internal static string BuildSheetText(SheetView sheetView, int startRow, int startColumn, int rowCount, int columnCount, 
            bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, 
            string rowDelimiter, string columnDelimiter, string cellDelimiter, bool formulaSurround, bool saveFormulas, bool saveInvisible)
        {
            if (sheetView == null)
            {
                throw new ArgumentNullException("sheetView");
            }
            // Validation runs on the caller's values, before the -1 expansion below.
            sheetView.ValidateRange(startRow, startColumn, rowCount, columnCount);

            StringBuilder sb = new StringBuilder();
            bool useColumnHeaders = includeHeaders == IncludeHeaders.ColumnHeadersCustomOnly;
            bool useRowHeaders = includeHeaders == IncludeHeaders.RowHeadersCustomOnly;
            bool useBothHeaders = includeHeaders == IncludeHeaders.BothCustomOnly;
            int i, j;
            string s;

            // set default delimiters if necessary
            if (string.IsNullOrEmpty(columnDelimiter))
            {
                columnDelimiter = "\t";
            }
            if (string.IsNullOrEmpty(rowDelimiter))
            {
                rowDelimiter = "\r\n";
            }
            if (string.IsNullOrEmpty(cellDelimiter))
            {
                cellDelimiter = "\"";
            }

            // BothCustomOnly sets both single flags, so the rest of the method only tests
            // useColumnHeaders and useRowHeaders.
            if (useBothHeaders)
            {
                useColumnHeaders = useRowHeaders = true;
            }

            // set copy range based on the input parameter and count
            if (startRow == -1)
            {
                startRow = 0;
                rowCount = sheetView.RowCount;
            }
            if (startColumn == -1)
            {
                startColumn = 0;
                columnCount = sheetView.ColumnCount;
            }

            // The requested counts are kept so the header and footer scans can widen the trimmed
            // counts again, but never past the requested size.
            int origRowCount = rowCount;
            int origColumnCount = columnCount;

            // Trims to the used area: with startRow 2, rowCount 1000 and NonEmptyRowCount 12, only
            // 10 rows are written.
            if( (sheetView.DataModel as INonEmptyCells) != null)
            {
                rowCount = Math.Min(rowCount, ((INonEmptyCells)sheetView.DataModel).NonEmptyRowCount-startRow);
                columnCount = Math.Min(columnCount, ((INonEmptyCells)sheetView.DataModel).NonEmptyColumnCount-startColumn);
            }

            if (useColumnHeaders)
            {
                for (i = 0; i < sheetView.ColumnHeaderDataModel.RowCount; i++)
                {
                    // Scans the columns cut off by trimming. A column-header value there, or a
                    // formula when saveFormulas is set, widens columnCount to include it. A header
                    // value in column 14, with startColumn 0 and columnCount 10, makes the count
                    // 15.
                    for (j = startColumn + columnCount; (j < startColumn + origColumnCount) && (j < sheetView.ColumnCount); j++)
                    {
                        if(sheetView.ColumnHeaderDataModel.GetValue(i, sheetView.GetModelColumnFromViewColumn(j))!= null && j + 1 - startColumn > columnCount)
                        {
                            columnCount = j + 1 - startColumn;
                        }

                        if (saveFormulas 
                            && (sheetView.ColumnHeaderDataModel as IExpressionSupport) != null 
                            && ((IExpressionSupport)sheetView.ColumnHeaderDataModel).GetFormula(i, sheetView.GetModelColumnFromViewColumn(j)) != null 
                            && j + 1 - startColumn > columnCount)
                        {
                            columnCount = j + 1 - startColumn;
                        }
                    }
                }
            }



            // Row-header values or formulas in rows cut off by trimming widen rowCount in the same
            // way.
            if (useRowHeaders)
            {
                for (j = 0; j < sheetView.RowHeaderDataModel.ColumnCount; j++)
                {
                    for (i = startRow + rowCount; (i < startRow + origRowCount) && (i < sheetView.RowCount); i++)
                    {
                        if (sheetView.RowHeaderDataModel.GetValue(sheetView.GetModelRowFromViewRow(i), j) != null && i + 1 - startRow > rowCount)
                        {
                            rowCount = i + 1 - startRow;
                        }

                        if (saveFormulas 
                            && (sheetView.RowHeaderDataModel as IExpressionSupport) != null
                            && ((IExpressionSupport)sheetView.RowHeaderDataModel).GetFormula(sheetView.GetModelRowFromViewRow(i), j) != null 
                            && i + 1 - startRow > rowCount)
                        {
                            rowCount = i + 1 - startRow;
                        }
                    }
                }
            }

            // Footer values and formulas widen columnCount in the same way.
            if (includeFooter)
            {
                for (i = 0; i < sheetView.ColumnFooterDataModel.RowCount; i++)
                {
                    for (j = startColumn + columnCount;( j < startColumn + origColumnCount) && (j < sheetView.ColumnCount); j++)
                    {
                        if (sheetView.ColumnFooterDataModel.GetValue(i, sheetView.GetModelColumnFromViewColumn(j))!= null && j + 1 - startColumn > columnCount)
                        {
                            columnCount = j + 1 - startColumn;
                        }
                        if (saveFormulas && (sheetView.ColumnFooterDataModel as IExpressionSupport) != null && ((IExpressionSupport)sheetView.ColumnFooterDataModel).GetFormula(i, sheetView.GetModelColumnFromViewColumn(j)) != null
                            && j + 1 - startColumn > columnCount)
                        {
                            columnCount = j + 1 - startColumn;
                        }
                    }
                }
            }


            if (useColumnHeaders)
            {
                for (i = 0; i < sheetView.ColumnHeaderDataModel.RowCount; i++)
                {
                    // Row-header columns have no column-header text, so one empty field per
                    // row-header column keeps the header rows aligned with the data rows.
                    if (useRowHeaders && columnDelimiter != null && columnDelimiter.Length > 0)
                    {
                        for (j = 0; j < sheetView.RowHeaderDataModel.ColumnCount; j++)
                        {
                            sb.Append(columnDelimiter);
                        }
                    }

					// Row i of the column header is built over the same columns as the data.
					string tempString = ExportRangeTextFull(sheetView, i, startColumn, 1, columnCount, unformatted, false, true, false, rowDelimiter, columnDelimiter, cellDelimiter, formulaSurround, saveFormulas, false, false);
                    sb.Append(tempString);
					// An empty result only happens here with one column holding no value, or with
					// no columns. The loop then writes a single delimiter, or none.
					if (tempString.Length == 0)
					{
						// push out columns correctly
						for (j = 0; j < columnCount; j++)
						{
							sb.Append(columnDelimiter);
						}
					}
					
                    // BuildRangeText already ends a nonempty row with the row delimiter, so one is
                    // added only when it is missing.
                    if (rowDelimiter != null && rowDelimiter.Length > 0 && !tempString.EndsWith(rowDelimiter))
                    {
                        sb.Append(rowDelimiter);
                    }
                }
            }

            // Filtered-out rows are dropped only when saveInvisible is true and the sheet has a
            // RowFilter.
            IRowFilter rowFilter = sheetView.RowFilter;
            bool filteringEnabled = saveInvisible && rowFilter != null;
            for (i = startRow; i < startRow + rowCount; i++)
            {
                if (filteringEnabled && rowFilter.IsRowFilteredOut(i))
                    continue;

                if (useRowHeaders)
                {
                    // Row-header text ends with one column delimiter per column, because
                    // appendRowHeaderDelimiter is true. For a single row it gets no row delimiter.
                    s = ExportRangeTextFull(sheetView, i, 0, 1, sheetView.RowHeaderDataModel.ColumnCount, unformatted, true, false, false, rowDelimiter, columnDelimiter, cellDelimiter, formulaSurround, saveFormulas, false, false);
                    // A trailing row delimiter is cut, so the data fields continue on the same
                    // line.
                    if (s.EndsWith(rowDelimiter))
                    {
                        var lastIdx = s.LastIndexOf(rowDelimiter);
                        s = s.Remove(lastIdx, s.Length - lastIdx);
                    }

                    sb.Append(s);
                    // A column delimiter separates the row headers from the data, unless the
                    // header text already ends with one.
                    if (columnDelimiter != null && columnDelimiter.Length > 0 && !s.EndsWith(columnDelimiter))
                    {
                        sb.Append(columnDelimiter);
                    }
                }
                // The data fields of view row i; BuildRangeText maps the view rows and columns to
                // model ones.
                s = ExportRangeTextFull(sheetView, i, startColumn, 1, columnCount, unformatted, false, false, false, rowDelimiter, columnDelimiter, cellDelimiter, formulaSurround, saveFormulas, false, false);
                sb.Append(s);
                if (columnDelimiter != null && columnDelimiter.Length > 0 && s.Length == 0)
                {
                    // push out columns correctly
                    for (j = 0; j < columnCount; j++)
                    {
                        sb.Append(columnDelimiter);
                    }
                }
                if (rowDelimiter != null && rowDelimiter.Length > 0 && !s.EndsWith(rowDelimiter))
                {
                    sb.Append(rowDelimiter);
                }
            }

            // Footer rows follow the data rows and are padded for the row-header columns like the
            // header rows.
            if (includeFooter)
            {
                for (i = 0; i < sheetView.ColumnFooterDataModel.RowCount; i++)
                {
                    if (useRowHeaders && columnDelimiter != null && columnDelimiter.Length > 0)
                    {
                        for (j = 0; j < sheetView.RowHeaderDataModel.ColumnCount; j++)
                        {
                            sb.Append(columnDelimiter);
                        }
                    }
                    s = ExportRangeTextFull(sheetView, i, startColumn, 1, columnCount, unformatted, false, false, true, rowDelimiter, columnDelimiter, cellDelimiter, formulaSurround, saveFormulas, false, false);
                    sb.Append(s);
                    if (columnDelimiter != null && columnDelimiter.Length > 0 && s.Length == 0)
                    {
                        // push out columns correctly
                        for (j = 0; j < columnCount; j++)
                        {
                            sb.Append(columnDelimiter);
                        }
                    }
                    if (rowDelimiter != null && rowDelimiter.Length > 0 && !s.EndsWith(rowDelimiter))
                    {
                        sb.Append(rowDelimiter);
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Determines if the specified file name is a Spread.Net xml file.
        /// </summary>
        /// <param name="fileName">The file name of the file.</param>
        public static bool IsSpreadXmlFile(string fileName)
        {

            // XmlResolver is cleared, so no external DTDs or entities are fetched while loading.
            // Malformed XML returns false; I/O and other errors are rethrown.
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            try
            {
                document.Load(fileName);

            }
            catch (XmlException)
            {
                return false;
            }
            catch (Exception)
            {
                throw;
            }

            // Only top-level nodes are checked. A Spread element after the XML declaration or a
            // comment is found; one nested deeper is not.
            XmlNode root = document.FirstChild;
            while (root != null && !(root.Name.Equals("Spread")))
            {
                root = root.NextSibling;
            }

            if (root != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if the specified stream is a Spread.Net xml file.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public static bool IsSpreadXmlFile(Stream stream)
        {

            // Loading reads from the stream's current position and leaves the stream advanced.
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            try
            {
                document.Load(stream);

            }
            catch (XmlException)
            {
                return false;
            }
            catch (Exception)
            {
                throw;
            }

            XmlNode root = document.FirstChild;
            while (root != null && !(root.Name.Equals("Spread")))
            {
                root = root.NextSibling;
            }

            if (root != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens the XML file into the specified sheet.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="stream">The stream for the xml file.</param>
        public static bool OpenXml(SheetView sheetView, Stream stream)
        {
            // Loads a single sheet. The top-level element must be Sheet; otherwise false is
            // returned and nothing is deserialized.
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            Cursor current = System.Windows.Forms.Cursor.Current;
            if (current != Cursors.WaitCursor)
                Cursor.Current = Cursors.WaitCursor;


            try
            {
                document.Load(stream);
            }
            catch (Exception)
            {
                System.Windows.Forms.Cursor.Current = current;
                throw;
            }
            // The top-level nodes are walked in order to find the Sheet element.
            XmlNode root = document.FirstChild;
            while (root != null && !(root.Name.Equals("Sheet")))
            {
                root = root.NextSibling;
            }

            bool success;

            if (root != null)
            {
                success = false;
                // isLoading is set during deserialization and put back to its previous value in
                // finally, even when deserialization throws.
                bool sheetLoading = sheetView.isLoading;

                try
                {
                    sheetView.isLoading = true;
                    success = ((ISerializeSupport)sheetView).Deserialize(new RalraNoXmlNodeReader(root));
                }
                catch (Exception e)
                {
                    // Errors wrapped in TargetInvocationException are unwrapped to the innermost
                    // exception, and the cursor is restored before it is rethrown.
                    while (e is TargetInvocationException && e.InnerException != null)
                    {
                        e = e.InnerException;
                    }

                    System.Windows.Forms.Cursor.Current = current;
                    throw e;
                }
                finally
                {
                    sheetView.isLoading = sheetLoading;
                }
            }
            else
                success = false;

            Cursor.Current = current;
            return success;
        }

        /// <summary>
        /// Opens the XML file into the spreadsheet.
        /// </summary>
        /// <param name="spread">Represents a spreadsheet.</param>
        /// <param name="fileName">The file name of the xml file.</param>
        public static bool OpenXml(RalraNo spread, string fileName)
        {
			// File form for a whole spreadsheet: the top-level element must be Spread.
			Cursor current = Cursor.Current;
            if (current != Cursors.WaitCursor)
                Cursor.Current = Cursors.WaitCursor;

            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            try
            {
                document.Load(fileName);
            }
            catch (Exception)
            {
                Cursor.Current = current;
                throw;
            }
            // As in IsSpreadXmlFile, only the top-level siblings are searched for Spread.
            XmlNode root = document.FirstChild;
            while (root != null && !(root.Name.Equals("Spread")))
            {
                root = root.NextSibling;
            }

            bool success;
            try
            {

                if (root != null)
                {
                    success = ((ISerializeSupport)spread).Deserialize(new RalraNoXmlNodeReader(root));
                }
                else
                    success = false;
            }
            catch (Exception e)
            {
                // Nested TargetInvocationException wrappers are peeled off until one without an
                // inner exception, or a different type, remains.
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                throw e;
            }

			Cursor.Current = current;
            return success;
        }

        /// <summary>
        /// Opens the XML file into the spreadsheet.
        /// </summary>
        /// <param name="spread">Represents a spreadsheet.</param>
        /// <param name="stream">The stream for the xml file.</param>
        public static bool OpenXml(RalraNo spread, Stream stream)
        {
            // Stream form for a whole spreadsheet. The document is read from the stream's current
            // position, and the cursor is restored on both error paths.
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            Cursor current = System.Windows.Forms.Cursor.Current;
            if (current != Cursors.WaitCursor)
                Cursor.Current = Cursors.WaitCursor;

            try
            {
                document.Load(stream);
            }
            catch (Exception)
            {
                System.Windows.Forms.Cursor.Current = current;
                throw;
            }
            XmlNode root = document.FirstChild;
            while (root != null && !(root.Name.Equals("Spread")))
            {
                root = root.NextSibling;
            }

            bool success;

            if (root != null)
            {
                success = false;
                try
                {
                    success = ((ISerializeSupport)spread).Deserialize(new RalraNoXmlNodeReader(root));

                }
                catch (Exception e)
                {
                    while (e is TargetInvocationException && e.InnerException != null)
                    {
                        e = e.InnerException;
                    }

                    System.Windows.Forms.Cursor.Current = current;
                    throw e;
                }
            }
            else
                success = false;

            Cursor.Current = current;
            return success;
        }

        /// <summary>
        /// Saves the spread to the specified XML file.
        /// </summary>
        /// <param name="spread">Represents a spreadsheet.</param>
        /// <param name="fileName">The file name of the XML file.</param>
        /// <param name="saveOption">A save option.</param>
        public static bool SaveXml(RalraNo spread, string fileName, SaveXMLOptions saveOption)
        {
            try
            {
                // FileMode.Create replaces an existing file. The stream is closed only when
                // SaveXml returns normally.
                Stream stream = System.IO.File.Open(fileName, FileMode.Create);
                bool retVal = SaveXml(spread, stream, saveOption);
                stream.Close();
                return retVal;
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                throw e;
            }
        }

        /// <summary>
        /// Saves the spread to the specified XML file.
        /// </summary>
        /// <param name="spread">Represents a spreadsheet.</param>
        /// <param name="fileName">The file name of the XML file.</param>
        /// <param name="dataOnly">Indicates whether only the data section is serialized.</param>
        public static bool SaveXml(RalraNo spread, string fileName, bool dataOnly)
        {
            try
            {
                // Same as the option overload; the bool becomes DataOnly or All further down.
                Stream stream = System.IO.File.Open(fileName, FileMode.Create);
                bool retVal = SaveXml(spread, stream, dataOnly);
                stream.Close();
                return retVal;
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                throw e;
            }
        }

        /// <summary>
        /// Saves the spread to the specified XML file.
        /// </summary>
        /// <param name="spread">Represents a spreadsheet.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="dataOnly">Indicates whether only the data section is serialized.</param>
        public static bool SaveXml(RalraNo spread, Stream stream, bool dataOnly)
        {
            // true writes only the Data section; false saves everything.
            return SaveXml(spread, stream, dataOnly ? SaveXMLOptions.DataOnly : SaveXMLOptions.All);
        }

        /// <summary>
        /// Saves the spread to the specified XML file.
        /// </summary>
        /// <param name="spread">Represents a spreadsheet.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="saveOption">A save option.</param>
        /// <exception cref="System.ArgumentNullException">stream</exception>
        public static bool SaveXml(RalraNo spread, Stream stream, SaveXMLOptions saveOption)
        {
            // retVal becomes false when the serializer reports failure; exceptions are rethrown
            // instead.
            bool retVal = true;

            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            bool saveDataOnly = (saveOption == SaveXMLOptions.DataOnly);

            Cursor current = System.Windows.Forms.Cursor.Current;

            // change the cursor
            if (current != Cursors.WaitCursor)
                Cursor.Current = Cursors.WaitCursor;

            // set the stream of the XML text writer
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
            // The output is indented UTF-8, two spaces per level.
            writer.Formatting = Formatting.Indented;
            writer.Indentation = 2;
            // start a documenting using the writer
            writer.WriteStartDocument();

            // serialize with the English language package
            var ss = spread.AsWorkbook().WorkbookSet;
			// The workbook set's language package is switched to English while serializing and
			// restored in finally, so the output uses the English package whatever the current one
			// is.
			var tempLang = ss.LanguagePackage;
			ss.LanguagePackage = GrapeCity.Spreadsheet.Localization.LanguagePackage.English;

            try
            {
                // write a spread element out
                if (saveDataOnly)
                {
                    writer.WriteStartElement("Spread");
                    // The class attribute records the full type name. The assembly attribute is
                    // added only when the type lives outside this assembly.
                    writer.WriteAttributeString("class", spread.GetType().FullName);
                    if (spread.GetType().Assembly != System.Reflection.Assembly.GetExecutingAssembly())
                        writer.WriteAttributeString("assembly", spread.GetType().Assembly.GetName().Name);


                    // In data-only mode the element holds a comment and the Data section written
                    // by SerializeData.
                    writer.WriteComment("Data Section - This section contains the sheet data.");
                    Serializer.SerializeData(spread, "Data", writer);

                    writer.WriteEndElement();

                }
				else if (saveOption == SaveXMLOptions.AllAndStyleMerging)
				{
					// AllAndStyleMerging goes through SerializeObject3; every other option except
					// DataOnly goes through SerializeObject. Both receive the executing assembly.
					if (!Serializer.SerializeObject3(spread, "Spread", writer, System.Reflection.Assembly.GetExecutingAssembly()))
						retVal = false;
				}
                else
                {
                    if (!Serializer.SerializeObject(spread, "Spread", writer, System.Reflection.Assembly.GetExecutingAssembly()))
                        retVal = false;
                }
                // finish the documenting
                writer.WriteEndDocument();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                throw e;
            }
            finally
            {
                // restore the language package
				ss.LanguagePackage = tempLang;

                // flush the writer
                writer.Flush();

                // change the cursor back to default
                System.Windows.Forms.Cursor.Current = current;
            }

            // The writer is flushed but not closed, so the stream stays open for the caller.
            return retVal;
        }

        /// <summary>
        /// Saves the sheet to the specified XML file.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="dataOnly">Indicates whether only the data section is serialized.</param>
        public static bool SaveXml(SheetView sheetView, Stream stream, bool dataOnly)
        {
            // The bool maps to DataOnly or All, as for the spreadsheet overload.
            return SaveXml(sheetView, stream, dataOnly ? SaveXMLOptions.DataOnly : SaveXMLOptions.All);
        }

        /// <summary>
        /// Saves the sheet to the specified XML file.
        /// </summary>
        /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="saveOption">A save option.</param>
        /// <exception cref="System.ArgumentNullException">stream</exception>
        public static bool SaveXml(SheetView sheetView, Stream stream, SaveXMLOptions saveOption)
        {
            // Sheet version. Unlike the spreadsheet one, the element is Sheet and the language
            // package is not switched. The result is true whenever no exception escapes, because
            // the serializer's return values are not checked.
            bool saveDataOnly = (saveOption == SaveXMLOptions.DataOnly);

            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            Cursor current = System.Windows.Forms.Cursor.Current;

            // change the cursor
            if (current != Cursors.WaitCursor)
                Cursor.Current = Cursors.WaitCursor;

            // set the stream of the XML text writer
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.Indentation = 2;
            // start a documenting using the writer
            writer.WriteStartDocument();

            try
            {
                // write a sheet element out
                if (saveDataOnly)
                {
                    // Data-only output writes a Sheet element carrying the class and, for a
                    // foreign assembly, the assembly name.
                    writer.WriteStartElement("Sheet");
                    writer.WriteAttributeString("class", sheetView.GetType().FullName);
                    if (sheetView.GetType().Assembly != System.Reflection.Assembly.GetExecutingAssembly())
                        writer.WriteAttributeString("assembly", sheetView.GetType().Assembly.GetName().Name);

                    writer.WriteComment("Data Section - This section contains the sheet data.");
                    Serializer.SerializeData(sheetView, "Data", writer);

                    writer.WriteEndElement();

                }
				else if (saveOption == SaveXMLOptions.AllAndStyleMerging)
				{
					// Both full modes write the whole sheet under a Sheet element.
					Serializer.SerializeObject3(sheetView, "Sheet", writer, System.Reflection.Assembly.GetExecutingAssembly());
				}
                else
                    Serializer.SerializeObject(sheetView, "Sheet", writer, System.Reflection.Assembly.GetExecutingAssembly());
                // finsih the documenting
                writer.WriteEndDocument();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                throw e;
            }
            finally
            {
                // flush the writer
                writer.Flush();

                // change the cursor back to default
                System.Windows.Forms.Cursor.Current = current;
            }
			
            // Returns true on every normal exit.
            return true;
        }

        /// <summary>
        /// Writes one property value. Appearance writes nothing. A SortIndicator is written as a
        /// SortIndicator element holding its name, whatever tag says. ISerializeSupport objects are
        /// serialized under tag. Any other value writes nothing.
        /// </summary>
        internal static void WriteSerializedValue(XmlTextWriter xmlOut, string tag, object prop)
        {
            if (prop is Appearance)
            {
                return;
            }
            else if (prop is SortIndicator)
            {
                // Only the three listed values are written; any other value writes no element.
                switch ((SortIndicator)prop)
                {
                    case SortIndicator.Ascending:
				      	xmlOut.WriteElementString("SortIndicator", "Ascending");
				        break;
				    case SortIndicator.Descending:
				      	xmlOut.WriteElementString("SortIndicator", "Descending");
				        break;
				    case SortIndicator.None:
				      	xmlOut.WriteElementString("SortIndicator", "None");
				        break;
                }
                return;
            }
            else if (prop is ISerializeSupport)
                Serializer.SerializeObject(prop, tag, xmlOut, System.Reflection.Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// For an Appearance target, reads until the closing Appearance element, pairing each text
        /// node with the most recent element name in a local table. A repeated name with text makes
        /// Hashtable.Add throw. Any other target reads nothing. Every path that returns gives true.
        /// </summary>
        internal static bool ReadAppearanceValues(object targetObject, XmlNodeReader xmlReader)
        {
            string tagName = null;
            if (targetObject is Appearance)
            {
                Hashtable m_values = new Hashtable();
				while (xmlReader.Read())
                {
					switch (xmlReader.NodeType)
    				{
      			    	case XmlNodeType.Element:
        		    		tagName = xmlReader.Name;
          			    	break;

				      	case XmlNodeType.Text:
				        	m_values.Add(tagName, xmlReader.Value);
				        	break;	

				      	case XmlNodeType.EndElement:		      		
					       	// Closing elements with other names are passed over; only Appearance
					       	// ends the read.
					       	if (xmlReader.Name.Equals("Appearance"))
					        	return true;    

					    	break;

				      	case XmlNodeType.EndEntity:
				      	case XmlNodeType.XmlDeclaration:
				        	break;
    				}
                }	
            }
            return true;
        }

        /// <summary>
        /// Returns every position of cellDelimiter in data. It returns null when there is none or
        /// either string is null or empty. The search restarts one character after each hit, so
        /// overlapping hits count, and stops after useLastIndex hits when that is not -1.
        /// </summary>
        private static List<int> IndexOf(string data, string cellDelimiter, int useLastIndex)
        {
            // Comparison is ordinal when every delimiter character is below 256; any higher
            // character switches it to current-culture comparison.
            bool useOrdinal = true;
            if (cellDelimiter != null)
            {
                foreach (var c in cellDelimiter)
                {
                    if (c >= 256)
                    {
                        useOrdinal = false;
                        break;
                    }
                }
            }

            StringComparison comp = useOrdinal ? StringComparison.Ordinal : StringComparison.CurrentCulture;

            List<int> indexes = null;
            int index = 0;
            int start = 0;

            if (data != null && data.Length > 0 && cellDelimiter != null && cellDelimiter.Length > 0)
            {
                indexes = new List<int>();

                int dlength = data.Length;
                int length = cellDelimiter.Length;

                // For data a"b" and a quote delimiter, the list is [1, 3].
                while (index >= 0 && start <= dlength - length)
                {
                    index = data.IndexOf(cellDelimiter, start, comp);
                    if (index != -1)
                    {
                        indexes.Add(index);
                        start = index + 1;
                        // With useLastIndex 2 the search stops after the second hit, which lets
                        // callers cap rows or columns.
                        if (useLastIndex > -1 && indexes.Count >= useLastIndex)
                        {
                            break;
                        }
                    }
                }
            }
            if (indexes != null && indexes.Count > 0)
            {
                return indexes;
            }
            return null;
        }

        /// <summary>
        /// Removes positions of one delimiter that are really part of another string, which callers
        /// pass as the formula argument. first is where the delimiter sits inside that string, and
        /// a hit at p is dropped when the string occurs at p - first. With a quote delimiter and
        /// the string comma-quote, first is 1, so a quote at 5 after a comma at 4 is dropped. p -
        /// first must be positive, so a match at 0 stays. Strings that share no characters, as the
        /// defaults do, change nothing.
        /// </summary>
        private static void RemoveFormulaIndexes(List<int> indexes, string cellDelimiter, string formula, string data)
        {
            int fLength = formula != null ? formula.Length : 0;
            int length = data != null ? data.Length : 0;
            int length2 = cellDelimiter != null ? cellDelimiter.Length : 0;

            if (indexes != null && fLength > 0 && length > 0 && length2 > 0)
            {
                int first = formula.IndexOf(cellDelimiter);
                if (first >= 0)
                {
                    int value;
                    for (int i = 0; i < indexes.Count; )
                    {
                        value = indexes[i] - first;
                        if (value > 0 && data.Substring(value, Math.Min(fLength, length - value)).Equals(formula))
                        {
                            indexes.RemoveRange(i, 1);
                        }
                        else
                            i++;
                    }
                }
            }
        }

        /// <summary>
        /// Ignores the delimiter arguments and parses tab text with quotes and CRLF. Each row's
        /// fields are joined back with tabs and keep their quotes, so one row string may contain
        /// tabs or line breaks inside a quoted field.
        /// </summary>
        internal static string[] ReadTextAsTabRows(string data, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            var parsed = ParseDelimitedRows(data, false);

            if(parsed != null)
            {
                var rows = new List<string>();
                foreach(var p in parsed)
                {
                    rows.Add(string.Join("\t", p.ToArray()));
                }
                return rows.ToArray();
            }

            return null;

        }

		/// <summary>
		/// Splits text into rows at rowDelimiter, ignoring delimiters inside cellDelimiter quotes.
		/// It finds the quote positions, drops escaped pairs and quotes that neither open nor close
		/// a cell, and pairs the rest as open and close. Row delimiters between each pair are
		/// removed, and the text is cut at the rest. rowCount above -1 caps the rows returned.
		/// </summary>
		internal static string[] SplitTextRows(string data, string rowDelimiter, string columnDelimiter, string cellDelimiter, int rowCount)
		{
			int dataLength = data.Length;

			int i, j, k;
			int rowLength, columnLength, cellLength;

			rowLength = columnLength = cellLength = 0;

			// A null or empty delimiter gets length 0, so the quote checks below treat it as
			// absent.
			if (rowDelimiter != null && rowDelimiter.Length > 0)
			{
				rowLength = rowDelimiter.Length;
			}
			if (columnDelimiter != null && columnDelimiter.Length > 0)
			{
				columnLength = columnDelimiter.Length;
			}
			if (cellDelimiter != null && cellDelimiter.Length > 0)
			{
				cellLength = cellDelimiter.Length;
			}

			// find out the indexes of the cell delimiters to avoid finding the row delimiters
			// located inside quotes
			List<int> cellIndex = IndexOf(data, cellDelimiter, -1);
			if (cellIndex != null)
			{
				i = 0;
				while (i <= cellIndex.Count - 2)
				{
					// remove doubled cell delimiters so that we do not parse them unintentionally
					while (i < cellIndex.Count - 2 && cellIndex[i + 1] + cellLength == cellIndex[i + 2])
					{
						// An escaped quote is two adjacent delimiters inside a quoted cell, and
						// both positions are removed so the next one is again a closing quote.
						// "a""b" gives [0, 2, 3, 5]; 2 and 3 go, leaving [0, 5].
						cellIndex.RemoveRange(i + 1, 2);
					}
					i++;
				}
			}

			// ensure that the indexes found are not used to parse formulas
			RemoveFormulaIndexes(cellIndex, cellDelimiter, rowDelimiter, data);
			RemoveFormulaIndexes(cellIndex, cellDelimiter, columnDelimiter, data);

			// eliminate the cell delimiters that do not open or close a quoted cell
			if (cellIndex != null)
			{
				// currentColumn flips each time a position is removed. That keeps every remaining
				// position in the opening or closing role of its original place: even places open
				// while currentColumn is 0.
				int currentColumn = 0;
				int loc;
				for (i = 0; i < cellIndex.Count; i++)
				{
					loc = cellIndex[i];
					// A quote inside the first columnLength characters, but not at 0, cannot
					// follow a whole column delimiter, so it is dropped.
					if (loc > 0 && loc < columnLength)
					{
						cellIndex.RemoveRange(i--, 1);
						currentColumn = 1 - currentColumn;
						continue;
					}
					else if (loc > 0 && ((i % 2) == currentColumn))
					{
						// An opening quote after the start must follow a column or row delimiter.
						// In ab"c the quote after b is dropped.
						if (loc < columnLength || !data.Substring(loc - columnLength, columnLength).Equals(columnDelimiter))
						{
							if (loc < rowLength || !data.Substring(loc - rowLength, rowLength).Equals(rowDelimiter))
							{
								cellIndex.RemoveRange(i--, 1);
								currentColumn = 1 - currentColumn;
								continue;
							}
						}
					}
					// A closing quote must be followed by a column or row delimiter, and one
					// followed by other text is dropped. Quotes too close to the end to be
					// followed by a whole delimiter are kept.
					if (loc < dataLength - cellLength && (i % 2) == (1 - currentColumn)
						&& loc < dataLength - cellLength - columnLength && !data.Substring(loc + cellLength, columnLength).Equals(columnDelimiter)
						&& loc < dataLength - cellLength - rowLength && !data.Substring(loc + cellLength, rowLength).Equals(rowDelimiter))
					{
						cellIndex.RemoveRange(i--, 1);
						currentColumn = 1 - currentColumn;
					}

				}
			}
			// Row delimiters are located only after the quotes are settled; rowCount caps how many
			// are collected.
			List<int> iIndex = IndexOf(data, rowDelimiter, rowCount);

			RemoveFormulaIndexes(iIndex, rowDelimiter, columnDelimiter, data);
			RemoveFormulaIndexes(iIndex, rowDelimiter, cellDelimiter, data);


			// With no row delimiter, the whole text is one row.
			if (iIndex == null)
				return new string[] { data };

			// Remove row delimiters found inside quoted cells
			if (cellIndex != null)
			{
				// Both lists are ascending, so startlook lets each quote pair resume where the
				// previous pair stopped instead of rescanning from the start.
				int startlook = 0;
				i = 0;
				for (; i < cellIndex.Count - 1; i += 2)
				{
					j = startlook;
					while (j < iIndex.Count)
					{
						// A row delimiter strictly between an opening and a closing quote belongs
						// to the cell text and is removed.
						if (cellIndex[i] < iIndex[j] && iIndex[j] < cellIndex[i + 1])
						{
							iIndex.RemoveRange(j, 1);
						}
						else if (iIndex[j] >= cellIndex[i + 1])
						{
							startlook = j;
							break;
						}
						else
							j++;
					}
				}
			}

			string[] oldRows;
			// When the cap was reached, the text after the last kept delimiter is not returned.
			// rowCount 2 on the rows a, b, c gives a and b.
			if (rowCount > -1 && iIndex.Count >= rowCount)
			{
				oldRows = new string[iIndex.Count];
			}
			else
				oldRows = new string[iIndex.Count + 1];

			k = 0;
			j = 0;
			// Each row runs from the end of the previous delimiter to the next one.
			for (; j < iIndex.Count && k < data.Length; j++)
			{
				oldRows[j] = data.Substring(k, iIndex[j] - k);
				k = iIndex[j] + rowLength;
			}

			// A remaining slot takes the tail. Text ending in CR LF leaves the last row empty. Any
			// other text after the last delimiter becomes the last row, so a TAB b CR LF c gives a
			// TAB b and c. An empty tail after some other delimiter shortens the array by one.
			if (j < oldRows.Length)
			{
				string nextToLast = data;
				string last = data.Remove(data.Length - 1, 1);
				if (nextToLast.EndsWith("\n") && last.EndsWith("\r"))
				{
					oldRows[oldRows.Length - 1] = "";
				}
				else if (dataLength - k > 0)
				{
					oldRows[j] = data.Substring(k, dataLength - k);
				}
				else
				{
					string[] temp = new string[oldRows.Length - 1];
					Array.Copy(oldRows, 0, temp, 0, oldRows.Length - 1);
					return temp;
				}
			}
			return oldRows;
		}

		/// <summary>
		/// Rewrites every line break, whether CR, LF, CR LF or LF CR, as CR LF: a LF b CR c becomes
		/// a CR LF b CR LF c. BuildRangeText applies it to cell text before quoting.
		/// </summary>
		internal static string NormalizeLineEndings(string data)
        {
            char[] newLineTokens = new char[] { '\r', '\n' };

            int index = -1;
            int start = 0;
            int dataLength = data.Length;

            // The capacity is twice the input, which is enough even when every character is a
            // one-character break that grows to two.
            var parsedAndRedelimited = new StringBuilder(dataLength * 2);
            while (start < dataLength)
            {
                index = data.IndexOfAny(newLineTokens, index + 1);
                if (index != -1)
                {
                    parsedAndRedelimited.Append(data, start, index - start);
                    parsedAndRedelimited.Append(newLineTokens, 0, 2);
                    // A CR followed by LF, or an LF followed by CR, counts as one break, so the
                    // second character is skipped.
                    if (index < (dataLength - 1))
                    {
                        if (data[index] == newLineTokens[0])
                        {
                            if (data[index + 1] == newLineTokens[1])
                            {
                                index++;
                            }
                        }
                        else if (data[index + 1] == newLineTokens[0])
                        {
                            index++;
                        }
                    }
                    start = index + 1;
                }
                else
                {
                    parsedAndRedelimited.Append(data, start, dataLength - start);
                    break;
                }
            }

            data = parsedAndRedelimited.ToString();

            return data;
        }

        /// <summary>
        /// Counts the rows, and the fields in the widest row, of tab text with quotes and the
        /// platform newline, without building strings. Empty text gives 1 row and 0 columns. On
        /// Windows, a TAB b CR LF c gives 2 rows and 2 columns.
        /// </summary>
        internal static void CountTextDimensions(string data, ref int rowCount, ref int columnCount)
        {
            char dquote = '\"';
            char rdquote = '\"';
            char columnDelimiter = '\t';
            string rowDelimiter = System.Environment.NewLine;
            int tempCount = 0;

            // Row counting starts at 1, because text without any newline is still one row.
            rowCount = 1;
            columnCount = 0;

            char[] delTokens = new char[] { columnDelimiter, rowDelimiter[0] };

            int start = 0;
            int dataLength = data.Length;
            while (start < dataLength)
            {
                // A quote where scanning resumes opens a quoted field. The scan jumps to its
                // closing quote, treating doubled quotes as text, and an unclosed quote runs to
                // the end. A quote as the very last character is not treated as opening.
                if (start < dataLength - 1 && data[start] == dquote)
                {
                    while (start < dataLength)
                    {
                        start++;
                        start = data.IndexOf(dquote, start);
                        if (start == -1)
                        {
                            start = dataLength - 1;
                            break;
                        }
                        if (start + 1 < dataLength)
                        {
                            start++;
                            if (data[start] != rdquote)
                                break;
                        }
                    }
                    continue;
                }

                // Outside quotes, the next tab or newline ends a field. With none left, the last
                // field is counted and the method returns.
                start = data.IndexOfAny(delTokens, start);
                bool lookForLast = false;
                if (start == -1)
                {
                    if (columnCount < tempCount + 1)
                        columnCount = tempCount + 1;
                    return;
                }
                tempCount++;
                lookForLast = (data[start] == rowDelimiter[0]);
                bool isCDelim = data[start] == columnDelimiter;
                start++;
                if (lookForLast)
                {
                    // Only the first character of the newline is searched for. The second is
                    // stepped over when it follows, so "\r\n" counts as one row break (a one
                    // character newline has none).
                    if (rowDelimiter.Length > 1 && data[start] == rowDelimiter[1])
                    {
                        start++;
                    }
                    if (columnCount < tempCount)
                        columnCount = tempCount;
                    tempCount = 0;
                    rowCount++;
                }
                // A tab as the final character adds one empty field: a TAB gives 2 columns.
                if (isCDelim && start == dataLength && columnCount < (tempCount + 1))
                    columnCount = tempCount + 1;
            }
        }

        /// <summary>
        /// Parses tab delimited text into rows of cells.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="oneRowOnly">Indicates whether parsing stops after the first row.</param>
        /// <returns></returns>
        internal static List<List<string>> ParseDelimitedRows(string data, bool oneRowOnly)
        {
            // Fields keep their surrounding quotes and doubled quotes exactly as in the text; only
            // delimiters inside quotes are ignored. The list starts with one empty row, so empty
            // text gives one row with no fields, and text ending in CR LF gives a final row with
            // no fields.
            char dquote = '\"';
            char rdquote = '\"';
            char columnDelimiterchar = '\t';
            // The callers give text whose line ends NormalizeLineEndings made "\r\n" on every platform.
            string rowDelimiterchar = "\r\n";

            List<List<string>> row = new List<List<string>>();

            List<string> column = new List<string>();
            row.Add(column);

            char[] delTokens = new char[] { columnDelimiterchar, rowDelimiterchar[0] };

            int oldStart = 0;
            int start = 0;
            int dataLength = data.Length;
            while (start < dataLength)
            {
                // Quotes are skipped as in CountTextDimensions. The field taken later starts at
                // oldStart, so it includes the quotes.
                if (start < dataLength - 1 && data[start] == dquote)
                {
                    while (start < dataLength)
                    {
                        start++;
                        start = data.IndexOf(dquote, start);
                        if (start == -1)
                        {
                            start = dataLength - 1;
                            break;
                        }
                        if (start + 1 < dataLength)
                        {
                            start++;
                            if (data[start] != rdquote)
                                break;
                        }
                    }
                    continue;
                }

                start = data.IndexOfAny(delTokens, start);
                bool lookForLast = false;

                if (start == -1)
                {
                    // With no delimiter left, everything from oldStart to the end is the last
                    // field.
                    column.Add(data.Substring(oldStart));
                    break;
                }

                column.Add(data.Substring(oldStart, start - oldStart));
                lookForLast = (data[start] == rowDelimiterchar[0]);
                bool isCDelim = (data[start] == columnDelimiterchar);
                start++;

                if (lookForLast)
                {
                    // With oneRowOnly, the first line break ends parsing before a new row is
                    // added.
                    if (oneRowOnly)
                        break;
                    column = new List<string>();
                    row.Add(column);
                    if (rowDelimiterchar.Length > 1 && data[start] == rowDelimiterchar[1])
                    {
                        start++;
                    }
                }
                oldStart = start;
                // A tab at the very end of the text adds an empty last field.
                if (isCDelim && dataLength == start)
                    column.Add(string.Empty);
            }
            return row;
        }

        /// <summary>
        /// Returns the fields of the first row, or one empty string when there are none, so callers
        /// always get at least one cell. The delimiter arguments are not used.
        /// </summary>
        internal static string[] ParseFirstRow(string data, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            List<List<string>> row = ParseDelimitedRows(data, true);
            if (row != null && row.Count > 0 && row[0].Count > 0)
            {
                return row[0].ToArray();
            }
            return new string[] { string.Empty };
        }

        /// <summary>
        /// Returns the text after the col-th tab. Every tab counts, including tabs inside quotes.
        /// col 0 or less returns the text unchanged. Too few tabs, or a tab as the last character,
        /// gives an empty string. a TAB b TAB c with col 2 gives c.
        /// </summary>
        internal static string SkipTabFields(string data, int col)
        {
            if (col <= 0)
                return data;
            if (!string.IsNullOrEmpty(data))
            {
                int columnCount = 0;
                int i = 0;
                int dataLength = data.Length;
                for (; columnCount < col && i < dataLength; i++)
                {
                    if (data[i] == '\t')
                        columnCount++;
                }
                if(i < dataLength )
                {
                    return data.Substring(i);
                }

            }
            return string.Empty;
        }

		/// <summary>
		/// Removes the quotes around a field. The leading quote goes, doubled quotes become one,
		/// and at the closing quote the rest of the text is appended unchanged: "a""b"c gives a"bc.
		/// Text that does not start with a quote is returned as is. A missing closing quote keeps
		/// everything after the opening one.
		/// </summary>
		private static string RemoveCellSurroundsIfAny(string text)
		{
			if (string.IsNullOrEmpty(text) || !text.StartsWith("\""))
				return text;

			// popped is true while inside the quotes. A quote sets it false, and a second quote
			// right after adds one literal quote and sets it true again.
			bool popped = true;
			string retStr = string.Empty;
			for (int i = 1; i < text.Length; i++)
			{
				if (text[i] == '\"')
				{
					if (popped)
					{
						popped = false;
						// A quote followed by something other than a quote closes the field; a
						// quote as the last character just ends the loop.
						if (i + 1 < text.Length && text[i + 1] != '\"')
						{
							retStr += text.Substring(i + 1);
							break;
						}
					}
					else
					{
						retStr = retStr + text[i];
						popped = true;
					}
				}
				else
				{
					retStr = retStr + text[i];
				}
			}
			return retStr;
		}

		/// <summary>
		/// Splits one row into fields at columnDelimiter, ignoring delimiters inside cellDelimiter
		/// quotes. Doubled quotes inside quoted cells are collapsed in the text itself, and
		/// surrounding quotes are removed from each field. columnCount above -1 caps the number of
		/// fields.
		/// </summary>
		internal static string[] SplitFields(string data, string rowDelimiter, string columnDelimiter, string cellDelimiter, int columnCount)
		{
			int dataLength = data.Length;
			List<int> cellIndex, columnIndex;
			int i, j;
			int rowLength = 0;
			int columnLength = 0;
			int cellLength = 0;
			int start, quoteStart, end;
			string[] cells;
			StringBuilder sb = new StringBuilder();

			if (rowDelimiter != null && rowDelimiter.Length > 0)
			{
				rowLength = rowDelimiter.Length;
			}
			if (columnDelimiter != null && columnDelimiter.Length > 0)
			{
				columnLength = columnDelimiter.Length;
			}
			if (cellDelimiter != null && cellDelimiter.Length > 0)
			{
				cellLength = cellDelimiter.Length;
			}

			cellIndex = IndexOf(data, cellDelimiter, -1);
			RemoveFormulaIndexes(cellIndex, cellDelimiter, rowDelimiter, data);
			RemoveFormulaIndexes(cellIndex, cellDelimiter, columnDelimiter, data);

			// collapse doubled cell delimiters inside quoted cells
			if (cellIndex != null)
			{
				i = 0;
				// Runs only with four or more quote positions, and checks whether each pair's
				// closing quote sits right before the next position.
				while (i <= cellIndex.Count - 4)
				{
					// For "a""b" the positions are [0, 2, 3, 5]. The quote at 2 is cut from the
					// text, giving "a"b", and the positions become [0, 4].
					while (i < cellIndex.Count - 2 && cellIndex[i + 1] + cellLength == cellIndex[i + 2])
					{
						quoteStart = cellIndex[i + 1];
						start = cellIndex[i + 2];
						sb.Remove(0, sb.Length);
						sb.Append(data.Substring(0, quoteStart));
						sb.Append(data.Substring(start, dataLength - start));
						data = sb.ToString();
						// The text is now one delimiter shorter, so every later position moves
						// down by cellLength.
						dataLength -= cellLength;
						cellIndex.RemoveRange(i + 1, 2);
						for (start = i + 1; start < cellIndex.Count; start++)
						{
							cellIndex[start] = cellIndex[start] - cellLength;
						}
					}
					i += 2;
				}
			}

			// Column delimiters are located after the collapse, so their positions match the
			// shortened text.
			columnIndex = IndexOf(data, columnDelimiter, columnCount);
			RemoveFormulaIndexes(columnIndex, columnDelimiter, rowDelimiter, data);
			RemoveFormulaIndexes(columnIndex, columnDelimiter, cellDelimiter, data);

			// remove column delimiters found inside quoted cells
			if (columnIndex != null && cellIndex != null)
			{
				// Column delimiters strictly inside a quote pair are cell text and are removed.
				for (i = 0; i < cellIndex.Count - 1; i += 2)
				{
					j = 0;
					while (j < columnIndex.Count)
					{
						if (cellIndex[i] < columnIndex[j] && columnIndex[j] < cellIndex[i + 1])
						{
							columnIndex.RemoveRange(j, 1);
						}
						else
							j++;
					}
				}
			}

			if (columnIndex == null)
			{
				// With no column delimiter the whole row is one field. Its quotes are removed only
				// when it is longer than the two quotes.
				if (cellLength > 0 && data.StartsWith(cellDelimiter) && data.EndsWith(cellDelimiter) && dataLength > cellLength * 2)
					return new string[] { data.Substring(cellLength, dataLength - cellLength * 2) };
				return new string[] { data };
			}

			// Reaching the cap drops the text after the last counted delimiter: columnCount 2 on a
			// TAB b TAB c gives a and b.
			if (columnCount > -1 && columnCount <= columnIndex.Count)
			{
				cells = new string[columnIndex.Count];
			}
			else
				cells = new string[columnIndex.Count + 1];

			start = 0;
			j = 0;
			// The loop stops once start passes the end of the text, leaving the tail for the step
			// below.
			for (; j <= columnIndex.Count && start < data.Length && cells.Length > j; j++)
			{
				end = j < columnIndex.Count ? columnIndex[j] : data.Length;
				cells[j] = data.Substring(start, end - start);
				// Here a field that is exactly two quotes becomes empty.
				if (cellDelimiter != null && cells[j].Length >= cellLength * 2 && cells[j].StartsWith(cellDelimiter) && cells[j].EndsWith(cellDelimiter))
				{
					cells[j] = cells[j].Substring(cellLength, cells[j].Length - 2 * cellLength);
				}
				start = end + columnLength;
			}

			// A trailing empty field after a final delimiter is filled here: a TAB gives a and an
			// empty string.
			if (j < cells.Length)
			{
				cells[j] = data.Substring(start, dataLength - start);
				if (cellDelimiter != null && cells[j].Length > cellLength * 2 && cells[j].StartsWith(cellDelimiter) && cells[j].EndsWith(cellDelimiter))
				{
					cells[j] = cells[j].Substring(cellLength, cells[j].Length - 2 * cellLength);
				}
			}
			return cells;
		}

		/// <summary>
		/// Exports with the extra options off: no formulas, and hidden rows and columns included.
		/// </summary>
		internal static string ExportRangeText(SheetView sheetView, int startRow, int startColumn, int rowCount, int columnCount, bool unformatted, bool rowHeaders, bool columnHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool formulaSurround)
		{
			return ExportRangeTextFull(sheetView, startRow, startColumn, rowCount, columnCount, unformatted, rowHeaders, columnHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, formulaSurround, false, false, false);
		}

		/// <summary>
		/// Row-header exports also end each row with a column delimiter after the last cell.
		/// </summary>
		internal static string ExportRangeTextFull(SheetView sheetView, int startRow, int startColumn, int rowCount, int columnCount, bool unformatted, bool rowHeaders, bool columnHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool formulaSurround, bool saveFormulas, bool visibleOnly, bool extendForHidden)
		{
			return ExportRangeTextWithFormatting(sheetView, startRow, startColumn, rowCount, columnCount, unformatted, rowHeaders, columnHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, formulaSurround, saveFormulas, visibleOnly, extendForHidden, true);
		}

		/// <summary>
		/// No list of password cells is collected on this path.
		/// </summary>
		internal static string ExportRangeTextWithFormatting(SheetView sheetView, int startRow, int startColumn, int rowCount, int columnCount, bool unformatted, bool rowHeaders, bool columnHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool formulaSurround, bool saveFormulas, bool visibleOnly, bool extendForHidden, bool appendRowHeaderDelimiter)
		{
			return BuildRangeText(sheetView, startRow, startColumn, rowCount, columnCount, unformatted, rowHeaders, columnHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, formulaSurround, saveFormulas, visibleOnly, extendForHidden, appendRowHeaderDelimiter, null);
		}

        /// <summary>
        /// Builds delimited text for a block of one model, chosen by the flags: row header, column
        /// header, footer or data. A cell's text is its value, or '=' plus its formula when
        /// saveFormulas is set and the model supports expressions. Unless unformatted is set,
        /// values are formatted by the cell's formatter. Password cells are left empty and, when
        /// encryptedCells is given, listed there as model (row, column) positions.
        /// </summary>
        internal static string BuildRangeText(SheetView sheetView, int startRow, int startColumn, int rowCount, int columnCount, bool unformatted, bool rowHeaders, bool columnHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool formulaSurround, bool saveFormulas, bool visibleOnly, bool extendForHidden, bool appendRowHeaderDelimiter, List<System.Drawing.Point> encryptedCells)
        {
            var spread = sheetView.GetFirstOwnerSpread();
            // Number formats apply only when the owning spread exists and lacks the Style legacy
            // flag.
            bool useNumberFormat = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            bool saveEncryptedCells = encryptedCells != null;
            StringBuilder sb = new StringBuilder();
            int i, j, col, row;
            ISheetDataModel rangeDataModel;
            ISheetStyleModel rangeStyleModel;
            ISheetAxisModel rowAxis, columnAxis;
            object value;
            string csvString;
            string formula = null;

            IDataSourceSupport dataBindingSupport = null;

            IExpressionSupport expSupport = null;

            // The column-header row that shows bound field names is ColumnHeaderAutoTextIndex, or
            // the last header row when that is -1.
            int columnHeaderMappingRow = sheetView.ColumnHeaderAutoTextIndex;
            int defaultRowHeaderColumnWidth = -1;
            // With both index lists empty, view and model indexes coincide, which the enumerator
            // path below relies on.
            bool identityMapping = sheetView.RowIndexes.Count == 0 && sheetView.ColumnIndexes.Count == 0;

            if (columnHeaderMappingRow == -1)
            {
                columnHeaderMappingRow = sheetView.ColumnHeaderRowCount - 1;
            }

            if (rowHeaders)
            {
                rangeDataModel = sheetView.RowHeaderDataModel;
                // unformatted clears the style model, which is only read inside the formatting
                // branch.
                rangeStyleModel = unformatted ? null : sheetView.RowHeaderStyleModel;
                rowAxis = sheetView.RowAxisModel;
                columnAxis = sheetView.RowHeaderColumnAxisModel;
				// Only the row-header visibility check reads this skin default; it is the width
				// used when a row-header column has none set.
				defaultRowHeaderColumnWidth = spread == null ? -1 : spread.ActiveSkin.DefaultRowHeaderColumnWidth;
			}
            else if (columnHeaders)
            {
                rangeDataModel = sheetView.ColumnHeaderDataModel;
                rangeStyleModel = unformatted ? null : sheetView.ColumnHeaderStyleModel;
                rowAxis = sheetView.ColumnHeaderRowAxisModel;
                columnAxis = sheetView.ColumnAxisModel;
				defaultRowHeaderColumnWidth = spread == null ? -1 : spread.ActiveSkin.DefaultColumnHeaderRowHeight;
			}
            else if (includeFooter)
            {
                rangeDataModel = sheetView.ColumnFooterDataModel;
                rangeStyleModel = unformatted ? null : sheetView.ColumnFooterStyleModel;
                rowAxis = sheetView.ColumnFooterRowAxisModel;
                columnAxis = sheetView.ColumnAxisModel;
				defaultRowHeaderColumnWidth = spread == null ? -1 : spread.ActiveSkin.DefaultColumnFooterRowHeight;
			}
            else
            {
                rangeDataModel = sheetView.DataModel;
                rangeStyleModel = unformatted ? null : sheetView.StyleModel;
                rowAxis = sheetView.RowAxisModel;
                columnAxis = sheetView.ColumnAxisModel;
            }

            // Binding information is used only when the data model has a non-null DataSource.
            if (sheetView.DataModel is IDataSourceSupport)
                dataBindingSupport = (IDataSourceSupport)sheetView.DataModel;
            if (dataBindingSupport != null)
            {
                if (dataBindingSupport.DataSource == null)
                {
                    dataBindingSupport = null;
                }
            }
            // Formulas are read from the exported model itself, so header and footer formulas are
            // exported too.
            if (saveFormulas)
            {
                expSupport = rangeDataModel as IExpressionSupport;
            }

            // -1 expands to the whole sheet, as in BuildSheetText.
            if (startRow == -1)
            {
                startRow = 0;
                rowCount = sheetView.RowCount;
            }
            if (startColumn == -1)
            {
                startColumn = 0;
                columnCount = sheetView.ColumnCount;
            }
            int count = 0;
            // For a DefaultSheetDataModel with identity mapping, GetValue is called only at
            // positions the enumerator reports as non-empty, so empty cells cost no value lookups.
            bool defaul = rangeDataModel is DefaultSheetDataModel && identityMapping;
            var dataModelAsDefault = defaul ? (DefaultSheetDataModel)rangeDataModel : null;
            var valueEnumerator = defaul ? dataModelAsDefault.EnumValues : null;
            var currentModelRow = defaul ? valueEnumerator.NextNonEmptyRow(startRow - 1) : sheetView.GetModelRowFromViewRow(startRow);
            for (i = startRow; i < startRow + rowCount + count; i++)
            {
                // The enumerator is advanced once the loop passes the current non-empty row.
                if (defaul && (i > currentModelRow && currentModelRow != -1 && i < startRow + rowCount + count))
                {
                    currentModelRow = defaul ? valueEnumerator.NextNonEmptyRow(currentModelRow) : i;
                }

                if (rowHeaders)
                    row = defaul ? i : sheetView.GetModelRowFromViewRow(i);
                else if (columnHeaders || includeFooter)
                    row = i;
                else
                    row = defaul ? i : sheetView.GetModelRowFromViewRow(i);
                // visibleOnly skips hidden or zero-height rows. With extendForHidden, count grows
                // by one for each, so the loop still covers rowCount visible rows: rowCount 3 with
                // one hidden row scans 4 rows.
                if (visibleOnly)
                {
                    if ((columnHeaders || includeFooter) && rowAxis.GetVisible(i) == false)
                    {
                        if (!extendForHidden)
                            continue;
                        count++;
                        continue;
                    }
                    if (!columnHeaders && !includeFooter)
                    {
                        if (!sheetView.GetRowVisible(i) || sheetView.GetRowHeight(i) == 0)
                        {
                            if (!extendForHidden)
                                continue;
                            count++;
                            continue;
                        }
                    }
                }

                int columncount = 0;
                bool lastDelimterAdded = false;
                // Column enumeration restarts for each row, from the first non-empty column at or
                // after startColumn.
                var curentModelColumn = defaul ? valueEnumerator.NextNonEmptyColumnInRow(currentModelRow, startColumn - 1) : sheetView.GetModelColumnFromViewColumn(startColumn);
                for (j = startColumn; j < startColumn + columnCount + columncount; j++)
                {
                    value = null;

                    // The column enumerator is advanced when j passes the current non-empty
                    // column.
                    if (defaul && currentModelRow != -1 && curentModelColumn != -1
                        && (j > curentModelColumn) && curentModelColumn < startColumn + columnCount + columncount)
                    {
                        curentModelColumn = defaul ? valueEnumerator.NextNonEmptyColumnInRow(currentModelRow, curentModelColumn) : j;
                    }
                    if (rowHeaders)
                        col = j;
                    else if (columnHeaders || includeFooter)
                        col = defaul ? j : sheetView.GetModelColumnFromViewColumn(j);
                    else
                        col = defaul ? j : sheetView.GetModelColumnFromViewColumn(j);

                    if (visibleOnly)
                    {
						if (rowHeaders)
						{
							// Row-header columns use their own axis and width, and fall back to
							// the skin default when no width is set.
							if (columnAxis.GetVisible(col) == false || sheetView.GetRowHeaderColumnWidthOrDefault(col, defaultRowHeaderColumnWidth) == 0)
							{
								if (!extendForHidden)
									continue;
								columncount++;
								continue;
							}
						}
						// Other exports check the sheet's column visibility and width at view
						// column j.
						if (!rowHeaders)
                        {
                            if (sheetView.GetColumnVisible(j) == false || sheetView.GetColumnWidth(j) == 0)
                            {
                                if (!extendForHidden)
                                    continue;
                                columncount++;
                                continue;
                            }
                        }
                    }

                    if (expSupport != null)
                    {
                        formula = expSupport.GetFormula(row, col);
                    }
					// In the field-name row, bound columns export what GetColumnHeaderCell returns
					// instead of the header model's stored value.
					if (columnHeaders && i == columnHeaderMappingRow && dataBindingSupport != null
						&& dataBindingSupport.IsColumnBound(col))
					{
						value = sheetView.GetColumnHeaderCell<object>(i, j);
					}
					else if ((defaul && col == curentModelColumn) || !defaul)
					{
						// On the enumerator path only the current non-empty column is read; other
						// cells stay null.
						value = rangeDataModel.GetValue(row, col);
					}

					csvString = null;
					// A formula takes precedence over the value and is never passed to a
					// formatter.
					if (formula != null)
						csvString = "=" + formula;
					else if (value != null)
						csvString = value.ToString();

					if (!unformatted && formula == null && csvString != null)
					{
						IFormatter formatter;
						if (rangeStyleModel is WorksheetStyleModel)
						{
							// Worksheet styles give their formatter through CellPainter. With
							// number formats in use and no formatter, the style's NumberFormatCode
							// formats the value with the workbook culture. The result replaces the
							// text only when formatting succeeds.
							var style = ((WorksheetStyleModel)rangeStyleModel).GetCompositeStyleFormat(row, col, -1, true, false);
							formatter = global::CellPainter.GetFormatter(ref style);

							// use the number format of the style when there is no formatter
							if (useNumberFormat && formatter == null && !string.IsNullOrEmpty(style.NumberFormatCode))
							{
								var ws2 = sheetView.Worksheet;
								var result2 = style.GetFormatter(ws2.Workbook, ws2.WorkbookSet.Culture).Format(value, ws2.Workbook.FormatOptions);
								if (result2.Success)
								{
									csvString = result2.Text;
								}
							}
						}
						else
						{
							StyleInfo si = new StyleInfo();
							rangeStyleModel.GetCompositeInfo(row, col, (i % rangeStyleModel.AltRowCount), si);
							formatter = si.Formatter;
						}
						// A formatter replaces the plain ToString text with its own output.
						if (formatter != null)
						{
							var useFormat = true;
							if (formatter is FarPoint.Win.Spread.CellType.TextCellType)
							{
                                FarPoint.Win.Spread.CellType.TextCellType fpFormatter = formatter as FarPoint.Win.Spread.CellType.TextCellType;
                                // Text cells with a password character, and IFormatter2 cells that
                                // report a password, are exported as empty fields.
                                if (fpFormatter.PasswordChar > '\0')
								{
									useFormat = false;
									csvString = null;
									value = null;
									if (saveEncryptedCells)
									{
										// X holds the model row and Y the model column.
										encryptedCells.Add(new System.Drawing.Point(row, col));
									}
								}
							}
							else if (formatter is IFormatter2)
							{
								var formatter2 = formatter as IFormatter2;
								if (formatter2.ContainsPassword)
								{
									useFormat = false;
									csvString = null;
									value = null;
									if (saveEncryptedCells)
									{
										encryptedCells.Add(new System.Drawing.Point(row, col));
									}
								}
							}
							if (useFormat)
							{
								// IFormatter2 formatters supply clipboard text through
								// FormatToClipboard; other formatters use Format.
								if (formatter is IFormatter2)
								{
									csvString = (formatter as IFormatter2).FormatToClipboard(value);
								}
								else
								{
									csvString = formatter.Format(value);
								}
							}
						}
					}

					if (csvString != null)
					{
						if (cellDelimiter != null && cellDelimiter.Length > 0)
						{
							// Line breaks become CR LF and each cell delimiter is doubled, the
							// forms that SplitFields and RemoveCellSurroundsIfAny undo.
							csvString = NormalizeLineEndings(csvString);
							csvString = csvString.Replace(cellDelimiter, cellDelimiter + cellDelimiter);

							if (formula == null)
							{
								// A value is quoted when formulaSurround asks for it, or when it
								// contains a quote, column delimiter or row delimiter; formulas
								// are never quoted. The text say "hi" becomes "say ""hi""".
								if (formulaSurround || csvString.IndexOf(cellDelimiter) != -1 || (columnDelimiter != null && csvString.IndexOf(columnDelimiter) != -1) || (rowDelimiter != null && csvString.IndexOf(rowDelimiter) != -1))
								{
									csvString = cellDelimiter + csvString + cellDelimiter;
								}
							}
						}
						sb.Append(csvString);
					}
					lastDelimterAdded = false;
					// finalColumn includes the extra columns added for hidden ones.
					int finalColumn = startColumn + columnCount - 1 + columncount;
					// No delimiter is written for a single column while nothing has been written
					// yet.
					if (columnCount > 1 || sb.Length > 0)
					{
						// A delimiter follows every cell but the last. Row headers with
						// appendRowHeaderDelimiter also get one after the last cell, so data can
						// follow on the same line.
						if ((appendRowHeaderDelimiter && rowHeaders && j <= finalColumn) || (j < finalColumn))
						{
							if (columnDelimiter != null && columnDelimiter.Length > 0)
							{
								sb.Append(columnDelimiter);
								lastDelimterAdded = true;
							}
						}
					}
				}
				// With visibleOnly, hidden last columns can leave a trailing delimiter; it is
				// removed here except for row headers.
				if (visibleOnly && lastDelimterAdded && !rowHeaders)
				{
					// remove delim that is not needed
					sb.Remove(sb.Length - columnDelimiter.Length, columnDelimiter.Length);
				}
				// && binds before ||. A row delimiter is added when there are several rows, or
				// when something was written and this is not a row-header export. A single
				// row-header row therefore ends without one.
				if (rowCount > 1 || sb.Length > 0 && !rowHeaders)
				{
					if (rowDelimiter != null && rowDelimiter.Length > 0)
					{
						sb.Append(rowDelimiter);
					}
				}
			}

            return sb.ToString();
        }

    /// <summary>
    /// Saves the HTML.
    /// </summary>
    /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
    /// <param name="filename">The filename.</param>
    public static void SaveHtml(SheetView sheetView, string filename)
		{
			// The HTML exporter is looked up by reflection in the assembly GetHtmlAssembly
			// returns. If the assembly, type or method is missing, nothing is written and no error
			// is raised. Exceptions thrown by the exporter arrive wrapped in
			// TargetInvocationException.
			Assembly assembly = sheetView.GetHtmlAssembly();
			if (assembly != null)
			{
				var export = assembly.GetType("FarPoint.Win.Spread.Html.Export");
				if (export != null)
				{
					var methodInfo = export.GetMethod("SaveHtml", new Type[] { typeof(SheetView), typeof(string) });
					if(methodInfo != null)
						methodInfo.Invoke(null, new object[] { sheetView, filename });
				}
			}
		}

    /// <summary>
    /// Saves the HTML.
    /// </summary>
    /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
    /// <param name="stream">The stream.</param>
    public static void SaveHtml(SheetView sheetView, Stream stream)
		{
			// Stream form of SaveHtml, with the same silent no-op when the exporter cannot be
			// found.
			Assembly assembly = sheetView.GetHtmlAssembly();
			if (assembly != null)
			{
				var export = assembly.GetType("FarPoint.Win.Spread.Html.Export");
				if (export != null)
				{
					var methodInfo = export.GetMethod("SaveHtml", new Type[] { typeof(SheetView), typeof(Stream) });
					if (methodInfo != null)
						methodInfo.Invoke(null, new object[] { sheetView, stream });
				}
			}
		}

    /// <summary>
    /// Saves the HTML range.
    /// </summary>
    /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
    /// <param name="row">The row.</param>
    /// <param name="column">The column.</param>
    /// <param name="rowCount">The row count.</param>
    /// <param name="columnCount">The column count.</param>
    /// <param name="rowHeaders">if set to <c>true</c> [row headers].</param>
    /// <param name="columnHeaders">if set to <c>true</c> [column headers].</param>
    /// <param name="filename">The file name of the HTML file.</param>
    public static void SaveHtmlRange(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, string filename)
		{
			// The overload without columnFooter passes false.
			SaveHtmlRange(sheetView, row, column, rowCount, columnCount, rowHeaders, columnHeaders, false, filename);
		}

    /// <summary>
    /// Saves the HTML range.
    /// </summary>
    /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
    /// <param name="row">The row.</param>
    /// <param name="column">The column.</param>
    /// <param name="rowCount">The row count.</param>
    /// <param name="columnCount">The column count.</param>
    /// <param name="rowHeaders">if set to <c>true</c> [row headers].</param>
    /// <param name="columnHeaders">if set to <c>true</c> [column headers].</param>
    /// <param name="columnFooter">if set to <c>true</c> [column footer].</param>
    /// <param name="filename">The file name of the HTML file.</param>
    public static void SaveHtmlRange(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, bool columnFooter, string filename)
		{
			Assembly assembly = sheetView.GetHtmlAssembly();
			if (assembly != null)
			{
				var export = assembly.GetType("FarPoint.Win.Spread.Html.Export");
				if (export != null)
				{
					// GetMethod needs this exact nine-parameter signature ending in string.
					// Otherwise it returns null and nothing is saved.
					var methodInfo = export.GetMethod("SaveHtmlRange", new Type[] { typeof(SheetView), typeof(int), typeof(int), typeof(int), typeof(int), typeof(bool), typeof(bool), typeof(bool), typeof(string) });
					if (methodInfo != null)
						methodInfo.Invoke(null, new object[] { sheetView, row, column, rowCount, columnCount, rowHeaders, columnHeaders, columnFooter, filename });
				}
			}
		}

    /// <summary>
    /// Saves the HTML range.
    /// </summary>
    /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
    /// <param name="row">The row.</param>
    /// <param name="column">The column.</param>
    /// <param name="rowCount">The row count.</param>
    /// <param name="columnCount">The column count.</param>
    /// <param name="rowHeaders">if set to <c>true</c> [row headers].</param>
    /// <param name="columnHeaders">if set to <c>true</c> [column headers].</param>
    /// <param name="stream">The stream.</param>
    public static void SaveHtmlRange(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, Stream stream)
		{
			// The overload without columnFooter passes false.
			SaveHtmlRange(sheetView, row, column, rowCount, columnCount, rowHeaders, columnHeaders, false, stream);
		}

    /// <summary>
    /// Saves the HTML range.
    /// </summary>
    /// <param name="sheetView">Represents a sheet in the spreadsheet.</param>
    /// <param name="row">The row.</param>
    /// <param name="column">The column.</param>
    /// <param name="rowCount">The row count.</param>
    /// <param name="columnCount">The column count.</param>
    /// <param name="rowHeaders">if set to <c>true</c> [row headers].</param>
    /// <param name="columnHeaders">if set to <c>true</c> [column headers].</param>
    /// <param name="columnFooter">if set to <c>true</c> [column footer].</param>
    /// <param name="stream">The stream.</param>
		public static void SaveHtmlRange(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, bool columnFooter, Stream stream)
		{
			Assembly assembly = sheetView.GetHtmlAssembly();
			if (assembly != null)
			{
				var export = assembly.GetType("FarPoint.Win.Spread.Html.Export");
				if (export != null)
				{
					// Same lookup as the file form, but the last parameter type is Stream.
					var methodInfo = export.GetMethod("SaveHtmlRange", new Type[] { typeof(SheetView), typeof(int), typeof(int), typeof(int), typeof(int), typeof(bool), typeof(bool), typeof(bool), typeof(Stream) });
					if (methodInfo != null)
						methodInfo.Invoke(null, new object[] { sheetView, row, column, rowCount, columnCount, rowHeaders, columnHeaders, columnFooter, stream });
				}
			}
		}

        /// <summary>
        /// A string writer that reports UTF-8 as its encoding.
        /// </summary>
        internal class Utf8StringWriter : StringWriter
        {
            /// <summary>
            /// StringWriter normally reports UTF-16. Returning UTF-8 makes an XmlWriter over it
            /// declare utf-8 in the XML declaration.
            /// </summary>
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }

    }
}
