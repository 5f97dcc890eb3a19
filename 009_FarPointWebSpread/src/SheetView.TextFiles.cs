/*
 * Gives the active sheet its plain-text, clipboard-text and Excel import and export entry points,
 * plus a string-to-enum restore helper. The SaveTextFile, SaveTextFileRange and LoadTextFile
 * overloads each fill in defaults and forward to a longer overload, until the longest form hands
 * this sheet to SpreadSerializer, which does the reading or writing. The clip methods check and
 * clamp a cell block against the data model's row and column counts, then call the serializer's
 * clip routines with CR LF between rows and tab between cells. OpenExcel finds a sheet by name or
 * index through an Excel helper bound to this sheet, and the file-and-index form resets the sheet
 * before loading.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using FarPoint.Excel;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread {
    /// <summary>
    /// Represents the Spread active sheet.
    /// </summary>
    public partial class SheetView : ISerializeSupport,  ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation {

        /// <summary>
        /// Restores a property value from its saved string. The model serializer's default handling
        /// wins whenever it returns a non-null object. Otherwise the runtime type of prop's current
        /// value picks which enum the string is matched against. Matching is exact and
        /// case-sensitive. Because prop is passed by ref, a match also replaces the caller's
        /// variable.
        /// </summary>
        private Object DeserializeProp(ref Object prop, String s)
        {
            // Runs first, so types the default serializer understands never reach the enum
            // branches below; only a null result falls through.
            Object result = Model.Serializer.DefaultDeserializeProp(prop, s);
            if (result != null) return result;
            // The existing value's type, not the string, decides the branch. For example, if prop
            // holds PagerMode.Both and s is "Number", prop becomes PagerMode.Number.
            if (prop is HeaderAutoText)
            {
                // This branch is an else-if chain, while the others use separate if statements.
                // The names within each branch are distinct, so at most one assignment happens
                // either way.
                if (s.Equals("Blank")) prop = HeaderAutoText.Blank;
                else if (s.Equals("Numbers")) prop = HeaderAutoText.Numbers;
                else if (s.Equals("Letters")) prop = HeaderAutoText.Letters;
            }
            else if (prop is PagerMode)
            {
                // If none of the three names match, prop keeps whatever PagerMode value it already
                // had.
                if (s.Equals("NextPrev"))
                    prop = PagerMode.NextPrev;
                if (s.Equals("Number"))
                    prop = PagerMode.Number;
                if (s.Equals("Both"))
                    prop = PagerMode.Both;
            }
            else if (prop is ButtonType)
            {
                // The saved names are shorter than the enum members: "Link", "Push" and "Image"
                // map to LinkButton, PushButton and ImageButton. A string such as "LinkButton"
                // therefore matches nothing and leaves prop as it was.
                if (s.Equals("Link"))
                    prop = ButtonType.LinkButton;
                if (s.Equals("Push"))
                    prop = ButtonType.PushButton;
                if (s.Equals("Image"))
                    prop = ButtonType.ImageButton;
            }
            else if (prop is OperationMode)
            {
                // The names here match the OperationMode members one to one, so a saved "ReadOnly"
                // restores OperationMode.ReadOnly.
                if (s.Equals("Normal"))
                    prop = OperationMode.Normal;
                if (s.Equals("ReadOnly"))
                    prop = OperationMode.ReadOnly;
                if (s.Equals("RowMode"))
                    prop = OperationMode.RowMode;
                if (s.Equals("SingleSelect"))
                    prop = OperationMode.SingleSelect;
            }
            else if (prop is SelectionPolicy)
            {
                // Assigned through the fully qualified Model enum, whose Single, Range and
                // MultiRange members are the only three names accepted here.
                if (s.Equals("Single"))
                    prop = FarPoint.Web.Spread.Model.SelectionPolicy.Single;
                if (s.Equals("Range"))
                    prop = FarPoint.Web.Spread.Model.SelectionPolicy.Range;
                if (s.Equals("MultiRange"))
                    prop = FarPoint.Web.Spread.Model.SelectionPolicy.MultiRange;
            }
            else if (prop is CursorType)
            {
                // Every cursor comparison runs even after an earlier one matched. Each name is
                // compared exactly, so "auto" in lower case leaves prop unchanged.
                if (s.Equals("Auto"))
                    prop = CursorType.Auto;
                if (s.Equals("CrossHair"))
                    prop = CursorType.CrossHair;
                if (s.Equals("Default"))
                    prop = CursorType.Default;
                if (s.Equals("EResize"))
                    prop = CursorType.EResize;
                if (s.Equals("Hand"))
                    prop = CursorType.Hand;
                if (s.Equals("Help"))
                    prop = CursorType.Help;
                if (s.Equals("Move"))
                    prop = CursorType.Move;
                if (s.Equals("NeResize"))
                    prop = CursorType.NeResize;
                if (s.Equals("NotSet"))
                    prop = CursorType.NotSet;
                if (s.Equals("NResize"))
                    prop = CursorType.NResize;
                if (s.Equals("NwResize"))
                    prop = CursorType.NwResize;
                if (s.Equals("Pointer"))
                    prop = CursorType.Pointer;
                if (s.Equals("SeResize"))
                    prop = CursorType.SeResize;
                if (s.Equals("SResize"))
                    prop = CursorType.SResize;
                if (s.Equals("SwResize"))
                    prop = CursorType.SwResize;
                if (s.Equals("Text"))
                    prop = CursorType.Text;
                if (s.Equals("Wait"))
                    prop = CursorType.Wait;
                if (s.Equals("WResize"))
                    prop = CursorType.WResize;
                if (s.Equals("AllScroll"))
                    prop = CursorType.AllScroll;
                if (s.Equals("ColResize"))
                    prop = CursorType.ColResize;
                if (s.Equals("RowResize"))
                    prop = CursorType.RowResize;
                if (s.Equals("NoDrop"))
                    prop = CursorType.NoDrop;
                if (s.Equals("NotAllowed"))
                    prop = CursorType.NotAllowed;
                if (s.Equals("Progress"))
                    prop = CursorType.Progress;
                if (s.Equals("VerticalText"))
                    prop = CursorType.VerticalText;
            }
            // Reached both on a match and on no match. With no match, or for a prop type that none
            // of the branches test, the incoming value is returned unchanged.
            return prop;
        }
         
        #region text
        /// <summary>
        /// Shortest save form: whole sheet, no headers, no footer, tab between columns, and null
        /// row and cell delimiters.
        /// </summary>
        public bool SaveTextFile(string fileName, bool unformatted)
        { return SaveTextFile(fileName, unformatted, IncludeHeaders.None, false, null, "\t", null); }
        /// <summary>
        /// Stream counterpart of the overload above, using the same defaults.
        /// </summary>
        public bool SaveTextFile(System.IO.Stream stream, bool unformatted)
        { return SaveTextFile(stream, unformatted, IncludeHeaders.None, false, null, "\t", null); }
        /// <summary>
        /// Adds the header choice and the three delimiters; includeFooter is filled in as false.
        /// </summary>
        public bool SaveTextFile(string fileName, bool unformatted, IncludeHeaders includeHeaders,
                    string rowDelimiter, string columnDelimiter, string cellDelimiter)
        { return SaveTextFile(fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter); }
        /// <summary>
        /// Expands to the whole data model, starting at row 0 and column 0. For example, a 50-row,
        /// 8-column model is saved as the range 0, 0, 50, 8.
        /// </summary>
        public bool SaveTextFile(string fileName, bool unformatted, IncludeHeaders includeHeaders,
            bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {  return SaveTextFileRange( 0 , 0 , dataModel.RowCount, dataModel.ColumnCount, fileName, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter); }
        /// <summary>
        /// Stream form of the delimiter overload; includeFooter is again filled in as false.
        /// </summary>
        public bool SaveTextFile(System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders,
                    string rowDelimiter, string columnDelimiter, string cellDelimiter)
        { return SaveTextFile(stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter); }
        /// <summary>
        /// Stream form of the whole-sheet expansion, using the same 0, 0, RowCount, ColumnCount
        /// range.
        /// </summary>
        public bool SaveTextFile(System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders,
               bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        { return SaveTextFileRange( 0 , 0, dataModel.RowCount, dataModel.ColumnCount, stream, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter); }

       /// <summary>
       /// Range form without a footer flag, forwarded with includeFooter false.
       /// </summary>
       public bool SaveTextFileRange( int row, int column, int rowCount, int columnCount , string fileName, bool unformatted, IncludeHeaders includeHeaders,
                    string rowDelimiter, string columnDelimiter, string cellDelimiter)
        { return SaveTextFileRange(row, column, rowCount, columnCount, fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter); }
       /// <summary>
       /// When the caller gives no encoding, Encoding.GetEncoding(0) supplies the platform's
       /// default encoding.
       /// </summary>
       public bool SaveTextFileRange( int row, int column, int rowCount, int columnCount , string fileName, bool unformatted, IncludeHeaders includeHeaders,
            bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        { return SaveTextFileRange(row, column, rowCount, columnCount, fileName, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0)); }
       /// <summary>
       /// Range form with an encoding but no footer flag.
       /// </summary>
       public bool SaveTextFileRange( int row, int column, int rowCount, int columnCount, string fileName, bool unformatted, IncludeHeaders includeHeaders,
                    string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        { return SaveTextFileRange(row, column, rowCount, columnCount, fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, encoding); }
       /// <summary>
       /// Last file overload on the path without forceCellDelimiter. It passes both
       /// forceCellDelimiter and saveFormulas to the serializer as false. The returned flag comes
       /// straight from SpreadSerializer.
       /// </summary>
       public bool SaveTextFileRange( int row, int column, int rowCount, int columnCount, string fileName, bool unformatted, IncludeHeaders includeHeaders,
            bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            bool retVal = false;
            // The catch clause rethrows with a bare throw, so the caller sees the serializer's own
            // exception with its original stack trace, and the return below is skipped.
            try
            {
                retVal = SpreadSerializer.SaveTextFileRange(this , row, column, rowCount, columnCount, fileName, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter , false , encoding , false );
            }
            catch (System.Exception) { throw; }
            return retVal;
        }

       /// <summary>
       /// Stream range form without a footer flag; includeFooter is false.
       /// </summary>
       public bool SaveTextFileRange( int row, int column, int rowCount, int columnCount , System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders,
                    string rowDelimiter, string columnDelimiter, string cellDelimiter)
        { return SaveTextFileRange(row, column, rowCount, columnCount, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter); }
       /// <summary>
       /// Stream range form that fills in the default encoding.
       /// </summary>
       public bool SaveTextFileRange( int row, int column, int rowCount, int columnCount , System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders,
            bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        { return SaveTextFileRange(row, column, rowCount, columnCount, stream, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0)); }
       /// <summary>
       /// Stream range form with an encoding but no footer flag.
       /// </summary>
       public bool SaveTextFileRange( int row, int column, int rowCount, int columnCount, System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders,
                    string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        { return SaveTextFileRange(row, column, rowCount, columnCount, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, encoding); }
       /// <summary>
       /// Last stream overload on the path without forceCellDelimiter. Like its file twin, it
       /// passes forceCellDelimiter and saveFormulas as false.
       /// </summary>
       public bool SaveTextFileRange( int row, int column, int rowCount, int columnCount, System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders,
            bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            // Holds the serializer's result; an exception leaves the method before it is returned.
            bool retVal = false;
            try
            {
                retVal = SpreadSerializer.SaveTextFileRange( this , row, column, rowCount, columnCount, stream, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, false , encoding , false );
            }
            catch (System.Exception) { throw; }
            return retVal;
        }

       /// <summary>
       /// The overloads from here on expose forceCellDelimiter, which every shorter overload above
       /// passes as false.
       /// </summary>
       public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, bool unformatted, IncludeHeaders includeHeaders,
                    string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter)
        { return SaveTextFileRange(row, column, rowCount, columnCount, fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter); }
       /// <summary>
       /// Fills in the default encoding while keeping the caller's forceCellDelimiter.
       /// </summary>
       public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, bool unformatted, IncludeHeaders includeHeaders,
            bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter)
        { return SaveTextFileRange(row, column, rowCount, columnCount, fileName, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, Encoding.GetEncoding(0)); }
       public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, bool unformatted, IncludeHeaders includeHeaders,
                    string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, Encoding encoding)
        { return SaveTextFileRange(row, column, rowCount, columnCount, fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, encoding);}
       /// <summary>
       /// Passes forceCellDelimiter through but still sends saveFormulas as false.
       /// </summary>
       public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, bool unformatted, IncludeHeaders includeHeaders,
            bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, Encoding encoding)
        {
            bool retVal = false;
            try
            {
                retVal = SpreadSerializer.SaveTextFileRange(this, row, column, rowCount, columnCount, fileName, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, encoding, false);
            }
            catch (System.Exception) { throw; }
            return retVal;
        }
       /// <summary>
       /// Adds saveFormulas. Only the forms taking this flag can send true for it to the
       /// serializer.
       /// </summary>
       public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, bool unformatted, IncludeHeaders includeHeaders,
                    string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, Encoding encoding, bool saveFormulas)
        { return SaveTextFileRange(row, column, rowCount, columnCount, fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, encoding, saveFormulas); }
       /// <summary>
       /// Longest file save overload: every setting, including saveFormulas, goes to
       /// SpreadSerializer.SaveTextFileRange unchanged.
       /// </summary>
       public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, bool unformatted, IncludeHeaders includeHeaders,
            bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, Encoding encoding, bool saveFormulas)
        {
            bool retVal = false;
            try
            {
                retVal = SpreadSerializer.SaveTextFileRange(this, row, column, rowCount, columnCount, fileName, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, encoding, saveFormulas);
            }
            catch (System.Exception) { throw; }
            return retVal;
        }


       /// <summary>
       /// Stream twin of the forceCellDelimiter overloads, starting with includeFooter false.
       /// </summary>
       public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders,
                    string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter)
        { return SaveTextFileRange(row, column, rowCount, columnCount, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter); }
       /// <summary>
       /// Fills in the default encoding for the stream path.
       /// </summary>
       public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders,
            bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter)
        { return SaveTextFileRange(row, column, rowCount, columnCount, stream, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, Encoding.GetEncoding(0)); }
       public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders,
                    string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, Encoding encoding)
        {   return SaveTextFileRange(row, column, rowCount, columnCount, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, encoding); }
       /// <summary>
       /// Stream form that passes forceCellDelimiter through with saveFormulas false.
       /// </summary>
       public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders,
            bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, Encoding encoding)
        {
            bool retVal = false;
            try
            {
                retVal = SpreadSerializer.SaveTextFileRange(this, row, column, rowCount, columnCount, stream, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, encoding , false);
            }
            catch (System.Exception) { throw; }
            return retVal;
        }
       public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders,
                    string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, Encoding encoding, bool saveFormulas)
        { return SaveTextFileRange(row, column, rowCount, columnCount, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, encoding, saveFormulas); }
       /// <summary>
       /// Longest stream save overload, forwarding every argument including saveFormulas.
       /// </summary>
       public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders,
            bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, Encoding encoding, bool saveFormulas)
        {
            bool retVal = false;
            try
            {
                retVal = SpreadSerializer.SaveTextFileRange(this, row, column, rowCount, columnCount, stream, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, encoding, saveFormulas);
            }
            catch (System.Exception) { throw; }
            return retVal;
        }

       /// <summary>
       /// The load defaults mirror the save defaults: no headers, no footer, tab between columns,
       /// null row and cell delimiters, and the default encoding.
       /// </summary>
       public void LoadTextFile(string fileName, bool unformatted)
       { LoadTextFile(fileName, unformatted, IncludeHeaders.None, false, null, "\t", null, Encoding.GetEncoding(0)); }
       /// <summary>
       /// Stream counterpart of the shortest load form.
       /// </summary>
       public void LoadTextFile(System.IO.Stream stream, bool unformatted)
       { LoadTextFile(stream, unformatted, IncludeHeaders.None, false, null, "\t", null, Encoding.GetEncoding(0)); }
       /// <summary>
       /// Adds headers and delimiters; includeFooter is filled in as false.
       /// </summary>
       public void LoadTextFile(string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        { LoadTextFile(fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter); }
       /// <summary>
       /// Fills in the default encoding.
       /// </summary>
       public void LoadTextFile(string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        { LoadTextFile(fileName, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0)); }
       /// <summary>
       /// Encoding supplied, footer flag filled in as false.
       /// </summary>
       public void LoadTextFile(string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter,
            Encoding encoding)
        { LoadTextFile(fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, encoding); }
       /// <summary>
       /// Last file load without a formula flag. It calls the serializer's form that takes no
       /// loadFormulas argument.
       /// </summary>
       public void LoadTextFile(string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter,
            Encoding encoding)
        {
            // Exceptions from the serializer reach the caller unchanged through the bare rethrow.
            try
            {
                SpreadSerializer.LoadTextFile(this, fileName, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, encoding);
            }
            catch (System.Exception) { throw; }
        }
       /// <summary>
       /// Adds loadFormulas; includeFooter is still filled in as false.
       /// </summary>
       public void LoadTextFile(string fileName, bool unformatted, IncludeHeaders includeHeaders,
                    string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool loadFormulas)
        { LoadTextFile(fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, encoding, loadFormulas); }
       /// <summary>
       /// Passes loadFormulas through to the serializer along with every other setting.
       /// </summary>
       public void LoadTextFile(string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter,
            string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool loadFormulas)
        {
            try
            {
                SpreadSerializer.LoadTextFile(this, fileName, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, encoding, loadFormulas);
            }
            catch (System.Exception) { throw; }
        }

       /// <summary>
       /// Stream load chain, mirroring the file chain above overload for overload.
       /// </summary>
       public void LoadTextFile(System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        { LoadTextFile(stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter); }
       public void LoadTextFile(System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        { LoadTextFile(stream, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0)); }
       public void LoadTextFile(System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter,
            Encoding encoding)
        { LoadTextFile(stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, encoding); }
       /// <summary>
       /// Last stream load without a formula flag.
       /// </summary>
       public void LoadTextFile(System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter,
            Encoding encoding)
        {
            try
            {
                SpreadSerializer.LoadTextFile(this, stream, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, encoding);
            }
            catch (System.Exception) { throw; }
        }
       public void LoadTextFile(System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders,
            string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool loadFormulas)
        { LoadTextFile(stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, encoding, loadFormulas); }
       /// <summary>
       /// Longest stream load overload, forwarding loadFormulas.
       /// </summary>
       public void LoadTextFile(System.IO.Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter,
            string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool loadFormulas)
        {
            try
            {
                SpreadSerializer.LoadTextFile(this, stream, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, encoding, loadFormulas);
            }
            catch (System.Exception) { throw; }
        }

        /// <summary>
        /// Returns a cell block as text, with one line per row ending in CR LF and cells separated
        /// by tab. A row or column of -1 selects that whole dimension and ignores the matching
        /// count.
        /// </summary>
        public String GetClip(int row, int column, int rowCount, int columnCount)
        {
            // Row must be -1 or an existing index. With a zero-row model only -1 passes, because
            // row 0 fails 0 >= 0, and the message then reads "between -1 and -1".
            if (row < -1 || row >= dataModel.RowCount)
                throw new System.ArgumentOutOfRangeException("row", row, "Invalid row index specified (must be between -1 and " + (dataModel.RowCount - 1) + ").");
            if (column < -1 || column >= dataModel.ColumnCount)
                throw new System.ArgumentOutOfRangeException("column", column, "Invalid column index specified (must be between -1 and " + (dataModel.ColumnCount - 1) + ").");
            // Whole-dimension case: the caller's rowCount is discarded. Otherwise the count is
            // clamped to the rows that remain. For example, with 10 rows and row 7, a rowCount of
            // 5 or of -1 both become 3, while a rowCount of 0 stays 0.
            if (row == -1)
            {
                row = 0;
                rowCount = dataModel.RowCount;
            }
            else
                if (rowCount <= -1 || rowCount > dataModel.RowCount - row) rowCount = dataModel.RowCount - row;
            // Columns are clamped the same way. With 4 columns and column 2, a columnCount of 9
            // becomes 2.
            if (column == -1)
            {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }
            else
                if (columnCount <= -1 || columnCount > dataModel.ColumnCount - column) columnCount = dataModel.ColumnCount - column;
            // The four false flags, the null cell delimiter and the final false are fixed here.
            // The first flag is the only argument that differs from GetClipValue.
            return SpreadSerializer._GetClip( this , row, column, rowCount, columnCount, false, false, false, false, "\r\n", "\t", null, false);
        }
        /// <summary>
        /// Same checks and clamping as GetClip. Only the first flag passed to _GetClip differs, and
        /// it is true here.
        /// </summary>
        public String GetClipValue(int row, int column, int rowCount, int columnCount)
        {
            if (row < -1 || row >= dataModel.RowCount)
                throw new System.ArgumentOutOfRangeException("row", row, "Invalid row index specified (must be between -1 and " + (dataModel.RowCount - 1) + ").");
            if (column < -1 || column >= dataModel.ColumnCount)
                throw new System.ArgumentOutOfRangeException("column", column, "Invalid column index specified (must be between -1 and " + (dataModel.ColumnCount - 1) + ").");
            if (row == -1)
            {
                row = 0;
                rowCount = dataModel.RowCount;
            }
            else
                if (rowCount <= -1 || rowCount > dataModel.RowCount - row) rowCount = dataModel.RowCount - row;
            if (column == -1)
            {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }
            else
                if (columnCount <= -1 || columnCount > dataModel.ColumnCount - column) columnCount = dataModel.ColumnCount - column;
            return SpreadSerializer._GetClip( this, row, column, rowCount, columnCount, true, false, false, false, "\r\n", "\t", null, false);
        }
        /// <summary>
        /// Writes delimited text into a cell block. A null value returns before any index check, so
        /// even invalid indexes do not throw in that case.
        /// </summary>
        public void SetClip(int row, int column, int rowCount, int columnCount, String value)
        {
            // These flags record whether the caller passed exactly -1 as a count. They must be set
            // before the clamping below, which overwrites -1 with the remaining size. Both are
            // passed on to _SetClip.
            bool rowUnbound = false;
            bool columnUnbound = false;
            if (value == null) return;
            if (row < -1 || row >= dataModel.RowCount)
                throw new System.ArgumentOutOfRangeException("row", row, "Invalid row index specified (must be between -1 and " + (dataModel.RowCount - 1) + ").");
            if (column < -1 || column >= dataModel.ColumnCount)
                throw new System.ArgumentOutOfRangeException("column", column, "Invalid column index specified (must be between -1 and " + (dataModel.ColumnCount - 1) + ").");
            // Only -1 marks a count as unbound. A count of -2 is clamped just like -1 but leaves
            // the flag false.
            if (rowCount == -1)
                rowUnbound = true;
            if (columnCount == -1)
                columnUnbound = true;
            // A row of -1 resets rowCount to the full row count, yet rowUnbound still reflects the
            // count the caller gave.
            if (row == -1) {
                row = 0;
                rowCount = dataModel.RowCount;
            }
            else
                if (rowCount <= -1 || rowCount > dataModel.RowCount - row) rowCount = dataModel.RowCount - row;
            if (column == -1)
            {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }
            else
                if (columnCount <= -1 || columnCount > dataModel.ColumnCount - column) columnCount = dataModel.ColumnCount - column;
            // Line endings are normalised so rows split on CR LF, and text that already holds any
            // CR LF is left as is. Otherwise a lone CR becomes CR LF, so "a\rb" becomes "a\r\nb".
            if (value.IndexOf("\r\n") == -1) value = value.Replace("\r", "\r\n");
            // This check runs after the CR step, so a lone LF is converted only if that step
            // produced no CR LF: "a\nb" becomes "a\r\nb", but "a\rb\nc" keeps its LF.
            if (value.IndexOf("\r\n") == -1) value = value.Replace("\n", "\r\n");
            // The CR LF row delimiter matches the normalised text, and tab separates cells. The
            // final argument is true here and in SetClipValue.
            SpreadSerializer._SetClip( this, row, column, rowCount, columnCount, false, false, false, false, value, "\r\n", "\t", null, rowUnbound, columnUnbound, true);
        }
        /// <summary>
        /// Same steps as SetClip, including the early return on null and the capture of the unbound
        /// flags.
        /// </summary>
        public void SetClipValue(int row, int column, int rowCount, int columnCount, String value)
        {
            bool rowUnbound = false;
            bool columnUnbound = false;
            if (value == null) return;
            if (row < -1 || row >= dataModel.RowCount)
                throw new System.ArgumentOutOfRangeException("row", row, "Invalid row index specified (must be between -1 and " + (dataModel.RowCount - 1) + ").");
            if (column < -1 || column >= dataModel.ColumnCount)
                throw new System.ArgumentOutOfRangeException("column", column, "Invalid column index specified (must be between -1 and " + (dataModel.ColumnCount - 1) + ").");
            if (rowCount == -1)
                rowUnbound = true;
            if (columnCount == -1)
                columnUnbound = true;
            if (row == -1)
            {
                row = 0;
                rowCount = dataModel.RowCount;
            }
            else
                if (rowCount <= -1 || rowCount > dataModel.RowCount - row) rowCount = dataModel.RowCount - row;
            if (column == -1)
            {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }
            else
                if (columnCount <= -1 || columnCount > dataModel.ColumnCount - column) columnCount = dataModel.ColumnCount - column;
            // Same CR then LF normalisation order as SetClip.
            if (value.IndexOf("\r\n") == -1) value = value.Replace("\r", "\r\n");
            if (value.IndexOf("\r\n") == -1) value = value.Replace("\n", "\r\n");
            // Differs from the SetClip call only in the first flag, which is true here.
            SpreadSerializer._SetClip( this, row, column, rowCount, columnCount, true, false, false, false, value, "\r\n", "\t", null, rowUnbound, columnUnbound, true);
        }

        #endregion

        #region excel-open

        /// <summary>
        /// Opens and loads file in Excel file format and copies to the active sheet.
        /// </summary>
        /// <param name="fileName">Name of the Excel file.</param>
        /// <param name="sheetName">Name of the Excel sheet.</param>
        public bool OpenExcel(String fileName, String sheetName)
        {
            // Looks up the sheet by name, then loads it through the index overload. Returns false
            // when the file lists no sheets or no name matches. In both false cases the index
            // overload, which resets the sheet, is never called.
            ArrayList sheetArray = null;
            Excel excl = new Excel(this);
            int sheetCount = 0;
            sheetArray = excl.GetSheetNames(fileName);
            if (sheetArray == null || sheetArray.Count == 0)
                return false;
            else
                sheetCount = sheetArray.Count;
            // sheetName.Equals receives each ArrayList entry as an object, so it matches only
            // entries that are strings with exactly the same characters. With duplicate names the
            // lowest index wins.
            for (int i = 0; i < sheetCount; i++)
                if (sheetName.Equals(sheetArray[i]))
                    return this.OpenExcel(fileName, i);
            return false;
        }
        /// <summary>
        /// Opens and loads file in Excel file format and copies to the active sheet.
        /// </summary>
        /// <param name="fileName">Name of the Excel file.</param>
        /// <param name="excelSheetIndex">Zero-based index of the Excel sheet to import.</param>
        public bool OpenExcel(String fileName, int excelSheetIndex)
        {
            // Loads one sheet by zero-based index. Opening and closing a FileStream first makes a
            // missing or unreadable file throw its IO exception before the sheet is reset.
            ArrayList sheetArray = null;
            FileStream f = null;
            try
            {
                f = new FileStream(fileName, System.IO.FileMode.Open, FileAccess.Read);
                f.Close();
            }
            catch { throw; }
            finally { if (f != null) f.Close(); }
            // InitModels and InitStyle run before the index check, so an out-of-range index throws
            // after the sheet's models and style have already been reinitialised.
            this.InitModels();
            this.InitStyle();
            Excel excl = new Excel(this);
            sheetArray = excl.GetSheetNames(fileName);
            // The test (excelSheetIndex + 1) > Count is the same as index >= Count. With 3 sheets,
            // index 3 fails and the message reads "... is not between 0 and 2".
            if (sheetArray == null || sheetArray.Count == 0 || (excelSheetIndex + 1) > sheetArray.Count)
            {
                String string1 = "The specified Excel sheet index of " + excelSheetIndex + " is not between 0 and " + (sheetArray.Count - 1);
                // Reported as an ExcelException with the IndexOutOfRange code, not an
                // ArgumentOutOfRangeException, so callers that catch by type must expect
                // ExcelException.
                ExcelException ee = new ExcelException(string1, ExcelExceptionCode.IndexOutOfRange);
                throw ee;
            }
            else
                excl.Open(fileName, -1, excelSheetIndex, ExcelOpenFlags.NoFlagsSet);
            // Reached only after excl.Open returns, so this overload signals failure only by
            // throwing and never returns false.
            return true;
        }
        /// <summary>
        /// Opens and loads data from a stream in Excel file format and copies to the active sheet.
        /// </summary>
        /// <param name="stream">Stream of data in Excel format.</param>
        /// <param name="sheetName">Name of the Excel sheet.</param>
        public bool OpenExcel(Stream stream, String sheetName)
        {
            // Stream form of the name lookup. Sheet names are read from the stream, and the
            // matching index is then loaded from that same stream object.
            ArrayList sheetArray = null;
            Excel excl = new Excel(this);
            int sheetCount = 0;
            sheetArray = excl.GetSheetNames(stream);
            if (sheetArray == null || sheetArray.Count == 0)
                return false;
            else
                sheetCount = sheetArray.Count;
            // Same exact, first-match comparison as the file-name overload.
            for (int i = 0; i < sheetCount; i++)
                if (sheetName.Equals(sheetArray[i]))
                    return this.OpenExcel(stream, i);
            // No name matched, so the index overload was not called.
            return false;
        }
        #endregion
    }
}
