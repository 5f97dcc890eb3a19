#region 

using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

#endregion // Using Directives

#pragma warning disable CS0414        
#pragma warning disable CS0162        
#pragma warning disable CS8618        
#pragma warning disable CS8618        
#pragma warning disable CS8600        
#pragma warning disable CS8625        
#pragma warning disable CS8632        
#pragma warning disable CS0809        
#pragma warning disable CS0659        

namespace FarPoint.Win.Spread
{
  public partial class SheetView :
              Component, 
              ISerializeSupport, 
              ISerializeSettings, 
              ISerializeStyles, 
              ISerializeData, 
              ISerializePresentation2, 
              ISerializePresentation, 
              ISerializable, 
              IDeserializationCallback, 
              ISupportInitialize, 
              IFilterSupport, 
              ISerializeDrawing, 
              ICloneable, 
              IRangeGroupSupport, 
              IDisposable, 
              ISerializeSupport3, 
              ISerializeStyles2, 
              global::IImportState, ICustomTypeDescriptor
  {
    #region Functions to Open and Save Files

    #region SaveTextFile

    /// <summary>
    ///   Obsolete:  This method has been deprecated.  Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding)
    /// instead.
    /// </summary>
    /// <param name="row">
    /// The row index of the cells to save, -1 for the entire sheet.
    /// </param>
    /// <param name="column">
    /// The column index of the cells to save, -1 for the entire sheet.
    /// </param>
    /// <param name="rowCount">
    /// The number of rows to save.
    /// </param>
    /// <param name="columnCount">
    /// The number of columns to save.
    /// </param>
    /// <param name="fileName">
    /// The text file to save to.
    /// </param>
    /// <param name="unformatted">
    /// <b>true</b> to save the data as unformatted values; otherwise, <b>false</b>.
    /// </param>
    /// <param name="includeHeaders">
    /// The headers to include when saving the data to the text file, if any.
    /// </param>
    /// <param name="rowDelimiter">
    /// The <see cref="T:System.String" /> used to separate row delimiters.
    /// </param>
    /// <param name="columnDelimiter">
    /// The <see cref="T:System.String" /> used to separate column values.
    /// </param>
    /// <param name="cellDelimiter">
    /// The <see cref="T:System.String" /> used to identify cells.
    /// </param>
    /// <param name="encoding">
    /// The character encoding used to save the file.
    /// </param>
    /// <param name="saveFormulas">
    /// <b>true</b> to save formulas; otherwise, <b>false</b>.
    /// </param>
    /// <returns>
    /// If no exceptions are thrown, true is returned for success.
    /// </returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method has been deprecated. Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
    public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool saveFormulas)
    {
      var dataSaved = false;
      try
      {
        // The two false arguments are options that this older signature cannot set, so they are
        // always passed as off.
        dataSaved = SpreadSerializer.WriteTextFile(this, row, column, rowCount, columnCount, fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, false, encoding, saveFormulas);
      }
      catch (Exception)
      {
        throw;
      }

      return dataSaved;
    }

    /// <summary>
    ///   Obsolete:  This method has been deprecated.  Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding)
    /// instead.
    /// </summary>
    /// <param name="row">
    /// The row index of the cells to save, -1 for the entire sheet.
    /// </param>
    /// <param name="column">
    /// The column index of the cells to save, -1 for the entire sheet.
    /// </param>
    /// <param name="rowCount">
    /// The number of rows to save.
    /// </param>
    /// <param name="columnCount">
    /// The number of columns to save.
    /// </param>
    /// <param name="fileName">
    /// The text file to save to.
    /// </param>
    /// <param name="unformatted">
    /// <b>true</b> to save the data as unformatted values; otherwise, <b>false</b>.
    /// </param>
    /// <param name="includeHeaders">
    /// The headers to include when saving the data to the text file, if any.
    /// </param>
    /// <param name="rowDelimiter">
    /// The <see cref="T:System.String" /> used to separate row delimiters.
    /// </param>
    /// <param name="columnDelimiter">
    /// The <see cref="T:System.String" /> used to separate column values.
    /// </param>
    /// <param name="cellDelimiter">
    /// The <see cref="T:System.String" /> used to identify cells.
    /// </param>
    /// <param name="encoding">
    /// The character encoding used to save the file.
    /// </param>
    /// <param name="saveFormulas">
    /// <b>true</b> to save formulas; otherwise, <b>false</b>.
    /// </param>
    /// <param name="filterRows">
    /// Only save filtered out rows if <b>true</b>; otherwise, <b>false</b>.
    /// </param>
    /// <returns>
    /// If no exceptions are thrown, true is returned for success.
    /// </returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method has been deprecated. Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
    public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool saveFormulas, bool filterRows)
    {
      var dataSaved = false;
      try
      {
        dataSaved = SpreadSerializer.SaveTextFile(this, row, column, rowCount, columnCount, fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, false, encoding, saveFormulas, filterRows);
      }
      catch (Exception)
      {
        throw;
      }

      return dataSaved;
    }

    #endregion

    #region SaveTextFileRange

    /// <summary>
    ///   Obsolete:  This method has been deprecated.  Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding)
    /// instead.
    /// </summary>
    /// <param name="row">
    /// The row index of the cells to save, -1 for the entire sheet.
    /// </param>
    /// <param name="column">
    /// The column index of the cells to save, -1 for the entire sheet.
    /// </param>
    /// <param name="rowCount">
    /// The number of rows to save.
    /// </param>
    /// <param name="columnCount">
    /// The number of columns to save.
    /// </param>
    /// <param name="stream">
    /// The <see cref="T:System.IO.Stream" /> to save to.
    /// </param>
    /// <param name="unformatted">
    /// <b>true</b> to save the data as unformatted values; otherwise, <b>false</b>.
    /// </param>
    /// <param name="includeHeaders">
    /// The headers to include when saving the data to the text file, if any.
    /// </param>
    /// <param name="rowDelimiter">
    /// The <see cref="T:System.String" /> used to separate row delimiters.
    /// </param>
    /// <param name="columnDelimiter">
    /// The <see cref="T:System.String" /> used to separate column values.
    /// </param>
    /// <param name="cellDelimiter">
    /// The <see cref="T:System.String" /> used to identify cells.
    /// </param>
    /// <param name="encoding">
    /// The character encoding used to save the file.
    /// </param>
    /// <param name="saveFormulas">
    /// <b>true</b> to save formulas; otherwise, <b>false</b>.
    /// </param>
    /// <param name="filterRows">
    /// Only save filtered out rows if <b>true</b>; otherwise, <b>false</b>.
    /// </param>
    /// <returns>
    /// Returns <b>true</b> if the saving operation is successful;
    /// otherwise, <b>false</b>.
    /// </returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method has been deprecated. Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
    public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool saveFormulas, bool filterRows)
    {
      var dataSaved = false;
      try
      {
        dataSaved = SpreadSerializer.SaveTextStream(this, row, column, rowCount, columnCount, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, false, encoding, saveFormulas, filterRows);
      }
      catch (Exception)
      {
        throw;
      }

      return dataSaved;
    }

    /// <summary>
    ///   Obsolete:  This method has been deprecated.  Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding)
    /// instead.
    /// </summary>
    /// <param name="row">
    /// The row index of the cells to save, -1 for the entire sheet.
    /// </param>
    /// <param name="column">
    /// The column index of the cells to save, -1 for the entire sheet.
    /// </param>
    /// <param name="rowCount">
    /// The number of rows to save.
    /// </param>
    /// <param name="columnCount">
    /// The number of columns to save.
    /// </param>
    /// <param name="stream">
    /// The <see cref="T:System.IO.Stream" /> to save to.
    /// </param>
    /// <param name="unformatted">
    /// <b>true</b> to save the data as unformatted values; otherwise, <b>false</b>.
    /// </param>
    /// <param name="includeHeaders">
    /// The headers to include when saving the data to the text file, if any.
    /// </param>
    /// <param name="rowDelimiter">
    /// The <see cref="T:System.String" /> used to separate row delimiters.
    /// </param>
    /// <param name="columnDelimiter">
    /// The <see cref="T:System.String" /> used to separate column values.
    /// </param>
    /// <param name="cellDelimiter">
    /// The <see cref="T:System.String" /> used to identify cells.
    /// </param>
    /// <param name="encoding">
    /// The character encoding used to save the file.
    /// </param>
    /// <returns>
    /// Returns <b>true</b> if the saving operation is successful;
    /// otherwise, <b>false</b>.
    /// </returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method has been deprecated. Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
    public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
    {
      var dataSaved = false;
      try
      {
        // Formulas are never saved by this overload, and rows are not filtered.
        dataSaved = SpreadSerializer.WriteTextToStream(this, row, column, rowCount, columnCount, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, false, encoding, false);
      }
      catch (Exception)
      {
        throw;
      }

      return dataSaved;
    }

    /// <summary>
    ///   Obsolete:  This method has been deprecated.  Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding)
    /// instead.
    /// </summary>
    /// <param name="row">
    /// The row index of the cells to save, -1 for the entire sheet.
    /// </param>
    /// <param name="column">
    /// The column index of the cells to save, -1 for the entire sheet.
    /// </param>
    /// <param name="rowCount">
    /// The number of rows to save.
    /// </param>
    /// <param name="columnCount">
    /// The number of columns to save.
    /// </param>
    /// <param name="stream">
    /// The <see cref="T:System.IO.Stream" /> to save to.
    /// </param>
    /// <param name="unformatted">
    /// <b>true</b> to save the data as unformatted values; otherwise, <b>false</b>.
    /// </param>
    /// <param name="includeHeaders">
    /// The headers to include when saving the data to the text file, if any.
    /// </param>
    /// <param name="rowDelimiter">
    /// The <see cref="T:System.String" /> used to separate row delimiters.
    /// </param>
    /// <param name="columnDelimiter">
    /// The <see cref="T:System.String" /> used to separate column values.
    /// </param>
    /// <param name="cellDelimiter">
    /// The <see cref="T:System.String" /> used to identify cells.
    /// </param>
    /// <param name="encoding">
    /// The character encoding used to save the file.
    /// </param>
    /// <param name="saveFormulas">
    /// <b>true</b> to save formulas; otherwise, <b>false</b>.
    /// </param>
    /// <returns>
    /// Returns <b>true</b> if the saving operation is successful;
    /// otherwise, <b>false</b>.
    /// </returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method has been deprecated. Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
    public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool saveFormulas)
    {
      var dataSaved = false;
      try
      {
        dataSaved = SpreadSerializer.WriteTextToStream(this, row, column, rowCount, columnCount, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, false, encoding, saveFormulas);
      }
      catch (Exception)
      {
        throw;
      }

      return dataSaved;
    }

    #endregion

    #region LoadTextFile

    /// <summary>
    ///   Obsolete:  This method has been deprecated.  Use LoadTextFile(FileName, TextFileFlags) instead.
    /// </summary>
    /// <param name = "fileName">
    /// The text file to load the data from.
    /// </param>
    /// <param name = "unformatted">
    /// <b>true</b> to load the data as unformatted values; otherwise, <b>false</b>.
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method has been deprecated. Use LoadTextFile(FileName, TextFileFlags) instead.")]
    public void LoadTextFile(string fileName, bool unformatted)
    {
      // This keeps the older defaults: no headers, tab between columns, and no row or cell
      // delimiter given.
      LoadTextFile(fileName, unformatted, IncludeHeaders.None, null, "\t", null);
    }

    /// <summary>
    ///   Obsolete:  This method has been deprecated.  Use LoadTextFile(Stream, TextFileFlags) instead.
    /// </summary>
    /// <param name = "stream">
    /// The <see cref="T:System.IO.Stream"/> to load the data from.
    /// </param>
    /// <param name = "unformatted">
    /// Specify <b>true</b> to load the data as unformatted values; otherwise, <b>false</b>.
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method has been deprecated. Use LoadTextFile(Stream, TextFileFlags) instead.")]
    public void LoadTextFile(Stream stream, bool unformatted)
    {
      LoadTextFile(stream, unformatted, IncludeHeaders.None, null, "\t", null);
    }

    /// <summary>
    ///   Obsolete:  This method has been deprecated.  Use LoadTextFile(FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter)
    /// instead.
    /// </summary>
    /// <param name = "fileName">
    /// The file to open.
    /// </param>
    /// <param name = "unformatted">
    /// <b>true</b> to load the data as unformatted values; otherwise, <b>false</b>.
    /// </param>
    /// <param name = "includeHeaders">
    /// The headers to include when loading the data.
    /// </param>
    /// <param name = "rowDelimiter">
    /// The <see cref = "T:System.String"/> used to separate row values.
    /// </param>
    /// <param name = "columnDelimiter">
    /// The <see cref = "T:System.String"/> used to separate column values.
    /// </param>
    /// <param name = "cellDelimiter">
    /// The <see cref = "T:System.String"/> used to identify each cell.
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method has been deprecated. Use LoadTextFile(FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter) instead.")]
    public void LoadTextFile(string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
    {
      try
      {
        // Code page 0 selects the system default ANSI code page, because this overload takes no
        // encoding.
        SpreadSerializer.LoadTextFile(this, fileName, unformatted, includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0)); // ANSI codepage
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    ///   Obsolete:  This method has been deprecated.  Use LoadTextFile(Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter)
    /// instead.
    /// </summary>
    /// <param name = "stream">
    /// The <see cref = "T:System.IO.Stream"/> to load the data from.
    /// </param>
    /// <param name = "unformatted">
    /// <b>true</b> to load the data as unformatted values; otherwise, <b>false</b>.
    /// </param>
    /// <param name = "includeHeaders">
    /// The headers to include when loading the data.
    /// </param>
    /// <param name = "rowDelimiter">
    /// The <see cref = "T:System.String"/> used to separate row values.
    /// </param>
    /// <param name = "columnDelimiter">
    /// The <see cref = "T:System.String"/> used to separate column values.
    /// </param>
    /// <param name = "cellDelimiter">
    /// The <see cref = "T:System.String"/> used to identify each cell.
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method has been deprecated. Use LoadTextFile(Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter) instead.")]
    public void LoadTextFile(Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
    {
      try
      {
        SpreadSerializer.LoadTextFile(this, stream, unformatted, includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0)); // ANSI codepage
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    ///   Obsolete:  This method has been deprecated.  Use LoadTextFile(FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding)
    /// instead.
    /// </summary>
    /// <param name = "fileName">
    /// The file to open.
    /// </param>
    /// <param name = "unformatted">
    /// <b>true</b> to load the data as unformatted values; otherwise, <b>false</b>.
    /// </param>
    /// <param name = "includeHeaders">
    /// The headers to include when loading the data.
    /// </param>
    /// <param name = "rowDelimiter">
    /// The <see cref = "T:System.String"/> used to separate row values.
    /// </param>
    /// <param name = "columnDelimiter">
    /// The <see cref = "T:System.String"/> used to separate column values.
    /// </param>
    /// <param name = "cellDelimiter">
    /// The <see cref = "T:System.String"/> used to identify each cell.
    /// </param>
    /// <param name = "encoding">
    /// The character encoding used to save the file.
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method has been deprecated. Use LoadTextFile(FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
    public void LoadTextFile(string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
    {
      try
      {
        SpreadSerializer.LoadTextFile(this, fileName, unformatted, includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, encoding, false);
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    ///   Obsolete:  This method has been deprecated.  Use LoadTextFile(FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding)
    /// instead.
    /// </summary>
    /// <param name = "fileName">
    /// The file to open.
    /// </param>
    /// <param name = "unformatted">
    /// <b>true</b> to load the data as unformatted values; otherwise, <b>false</b>.
    /// </param>
    /// <param name = "includeHeaders">
    /// The headers to include when loading the data.
    /// </param>
    /// <param name = "rowDelimiter">
    /// The <see cref = "T:System.String"/> used to separate row values.
    /// </param>
    /// <param name = "columnDelimiter">
    /// The <see cref = "T:System.String"/> used to separate column values.
    /// </param>
    /// <param name = "cellDelimiter">
    /// The <see cref = "T:System.String"/> used to identify each cell.
    /// </param>
    /// <param name = "encoding">
    /// The character encoding used to save the file.
    /// </param>
    /// <param name = "loadFormulas">
    /// <b>true</b> to load formulas; otherwise, <b>false</b>.
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method has been deprecated. Use LoadTextFile(FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
    public void LoadTextFile(string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool loadFormulas)
    {
      try
      {
        SpreadSerializer.LoadTextFile(this, fileName, unformatted, includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, encoding, loadFormulas);
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    ///   Obsolete:  This method has been deprecated.  Use LoadTextFile(Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding)
    /// instead.
    /// </summary>
    /// <param name = "stream">
    /// The <see cref = "T:System.IO.Stream"/> to load the data from.
    /// </param>
    /// <param name = "unformatted">
    /// <b>true</b> to load the data as unformatted values; otherwise, <b>false</b>.
    /// </param>
    /// <param name = "includeHeaders">
    /// The headers to include when loading the data.
    /// </param>
    /// <param name = "rowDelimiter">
    /// The <see cref = "T:System.String"/> used to separate row values.
    /// </param>
    /// <param name = "columnDelimiter">
    /// The <see cref = "T:System.String"/> used to separate column values.
    /// </param>
    /// <param name = "cellDelimiter">
    /// The <see cref = "T:System.String"/> used to identify each cell.
    /// </param>
    /// <param name = "encoding">
    /// The character encoding used to save the file.
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method has been deprecated. Use LoadTextFile(Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
    public void LoadTextFile(Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
    {
      try
      {
        SpreadSerializer.LoadTextFile(this, stream, unformatted, includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, encoding, false);
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    ///   Obsolete:  This method has been deprecated.  Use LoadTextFile(Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding)
    /// instead.
    /// </summary>
    /// <param name = "stream">
    /// The <see cref = "T:System.IO.Stream"/> to load the data from.
    /// </param>
    /// <param name = "unformatted">
    /// <b>true</b> to load the data as unformatted values; otherwise, <b>false</b>.
    /// </param>
    /// <param name = "includeHeaders">
    /// The headers to include when loading the data.
    /// </param>
    /// <param name = "rowDelimiter">
    /// The <see cref = "T:System.String"/> used to separate row values.
    /// </param>
    /// <param name = "columnDelimiter">
    /// The <see cref = "T:System.String"/> used to separate column values.
    /// </param>
    /// <param name = "cellDelimiter">
    /// The <see cref = "T:System.String"/> used to identify each cell.
    /// </param>
    /// <param name = "encoding">
    /// The character encoding used to save the file.
    /// </param>
    /// <param name = "loadFormulas">
    /// <b>true</b> to load formulas; otherwise, <b>false</b>.
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method has been deprecated. Use LoadTextFile(Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
    public void LoadTextFile(Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool loadFormulas)
    {
      try
      {
        SpreadSerializer.LoadTextFile(this, stream, unformatted, includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, encoding, loadFormulas);
      }
      catch (Exception)
      {
        throw;
      }
    }

    #endregion

    /// <summary>
    /// Builds a DataSet named after the sheet, or with the default name when the sheet has none. It
    /// holds one table called "Row", with one column for each used column and one DataRow for each
    /// row that is visited.
    /// </summary>
    internal DataSet ToDataSet()
    {
      DataSet dataSet = SheetName != null && SheetName != string.Empty ? new DataSet(SheetName) : new DataSet();
      DataTable dataTable = dataSet.Tables.Add("Row");
      DataRow dataRow = null;
      int row = -1;
      int column = -1;
      // These counts are used as exclusive upper bounds: rows 0 to lastRow - 1 and columns 0 to
      // lastColumn - 1.
      int lastRow = CountNonEmptyRows();
      int lastColumn = CountNonEmptyColumns();
      int headerRow = 0;
      column = 0;
      // A column's name is its non-empty column header texts from top to bottom, joined with "_",
      // with spaces then replaced by "_". For example, "Sales" over "Q1 Total" gives
      // "Sales_Q1_Total". A column with no header text, or whose name repeats an earlier one,
      // gets an empty name, which DataTable replaces with its own default column name.
      while (column < lastColumn)
      {
        var columnName = new StringBuilder();
        headerRow = 0;
        while (headerRow < columnHeader.RowCount)
        {
          var headerText = columnHeader.Cells[headerRow, column].Text;
          if (headerText != null && headerText.Length > 0)
          {
            if (columnName.Length > 0) columnName.Append("_");
            columnName.Append(headerText);
          }

          headerRow++;
        }

        columnName.Replace(" ", "_");
        try
        {
          dataTable.Columns.Add(columnName.ToString());
        }
        catch (DuplicateNameException)
        {
          dataTable.Columns.Add(string.Empty);
        }
        column++;
      }

      row = -1;
      column = -1;
      IOptimizedEnumerationSupport2 enumerationSupport = null;
      // When the model can enumerate its non-empty cells, only rows and cells that hold data are
      // visited, starting after index -1. Otherwise every row and column below the bounds is
      // walked, and empty rows then become empty DataRows.
      if (dataModel is IOptimizedEnumerationSupport2)
      {
        enumerationSupport = (IOptimizedEnumerationSupport2)dataModel;
        row = enumerationSupport.NextNonEmptyRow(row);
      }

      else
      {
        row++;
      }

      while (row != -1 && row < lastRow)
      {
        dataRow = dataTable.NewRow();
        if (enumerationSupport != null)
        {
          column = enumerationSupport.NextNonEmptyColumnInRow(row, column);
        }

        else
        {
          column++;
        }

        while (column != -1 && column < lastColumn)
        {
          // Columns were added in sheet order, so the sheet column index is also the DataTable
          // column index.
          dataRow[column] = dataModel.GetValue(row, column);
          if (enumerationSupport != null)
          {
            column = enumerationSupport.NextNonEmptyColumnInRow(row, column);
          }

          else
          {
            column++;
          }
        }

        dataTable.Rows.Add(dataRow);
        if (enumerationSupport != null)
        {
          row = enumerationSupport.NextNonEmptyRow(row);
        }

        else
        {
          row++;
        }

        // The column resets to -1 so the next row's scan starts at column 0, or at the first
        // non-empty column.
        column = -1;
      }

      return dataSet;
    }

    /// <summary>
    /// Saves the content of the <see cref="T:SheetView"/> to a XML file and/or a Schema file.
    /// </summary>
    /// <param name="xmlStream">The <see cref="T:System.IO.Stream" /> to save XML data to.</param>
    /// <param name="schemaStream">The <see cref="T:System.IO.Stream" /> to save schema data to.</param>
    /// <returns><b>true</b> on success.</returns>
    public bool SaveXml(Stream xmlStream, Stream schemaStream)
    {
      DataSet dataSet = ToDataSet();
      if (xmlStream != null)
      {
        var xml = dataSet.GetXml();
        byte[] xmlBytes = Encoding.UTF8.GetBytes(xml);
        xmlStream.Write(xmlBytes, 0, xmlBytes.Length);
        xmlStream.Close();
      }

      if (schemaStream != null)
      {
        var schema = dataSet.GetXmlSchema();
        byte[] schemaBytes = Encoding.UTF8.GetBytes(schema);
        schemaStream.Write(schemaBytes, 0, schemaBytes.Length);
        schemaStream.Close();
      }

      return true;
    }

    /// <summary>
    /// A null or empty file name skips that output. Existing files are overwritten, because
    /// FileMode.Create truncates them.
    /// </summary>
    public bool SaveXml(string xmlFileName, string schemaFileName)
    {
      FileStream xmlFileStream = null;
      FileStream schemaFileStream = null;
      if (xmlFileName != null && xmlFileName.Length > 0)
      {
        xmlFileStream = new FileStream(xmlFileName, FileMode.Create);
      }

      if (schemaFileName != null && schemaFileName.Length > 0)
      {
        schemaFileStream = new FileStream(schemaFileName, FileMode.Create);
      }

      return SaveXml(xmlFileStream, schemaFileStream);
    }

    public bool SaveXml(Stream xmlStream)
    {
      // Writing without a stream returns false instead of throwing.
      return xmlStream != null ? SaveXml(xmlStream, null) : false;
    }

    public bool SaveXml(string xmlFileName)
    {
      if (xmlFileName != null && xmlFileName.Length > 0)
      {
        FileStream xmlFileStream = new FileStream(xmlFileName, FileMode.Create);
        return SaveXml(xmlFileStream, null);
      }

      else
      {
        return false;
      }
    }

    /// <summary>
    /// Saves the sheet to a file.
    /// </summary>
    /// <param name="fileName">The name of the file to save the sheet to.</param>
    /// <param name="dataOnly"><b>true</b> to save data only; otherwise, <b>false</b>.</param>
    /// <returns>
    /// <b>true</b> on success.
    /// </returns>
    public bool Save(string fileName, bool dataOnly)
    {
      // Data only maps to DataOnly. Otherwise the sheet is saved with data and style settings.
      return Save(fileName, dataOnly ? SaveXMLOptions.DataOnly : SaveXMLOptions.All);
    }

    /// <summary>
    /// Saves the sheet to a file.
    /// </summary>
    /// <param name="fileName">The name of the file to save the sheet to.</param>
    /// <param name="saveOption">The type of file to save.</param>
    /// <returns><b>true</b> on success.</returns>
    public bool Save(string fileName, SaveXMLOptions saveOption)
    {
      bool dataOnly = (saveOption == SaveXMLOptions.DataOnly);
      var defaultSheetDataModel = DataModel as DefaultSheetDataModel;
      // A model that has a parent relation is flagged to write its relations, but only while this
      // save runs. The finally block clears the flag whether the save succeeds or fails.
      if (defaultSheetDataModel != null && defaultSheetDataModel.Parent != null && defaultSheetDataModel.ParentRelationName != string.Empty)
      {
        defaultSheetDataModel.needSerializeRelations = true;
      }

      try
      {
        Stream stream = System.IO.File.Open(fileName, FileMode.Create);
        bool saved = SpreadSerializer.SaveXml(this, stream, saveOption);
        stream.Close();
        return saved;
      }
      catch (Exception exception)
      {
        // Serializer failures raised through reflection are unwrapped to the innermost exception,
        // so the caller sees the real cause rather than TargetInvocationException.
        while (exception is TargetInvocationException && exception.InnerException != null)
        {
          exception = exception.InnerException;
        }

        throw exception;
      }

      finally
      {
        if (defaultSheetDataModel != null)
        {
          defaultSheetDataModel.needSerializeRelations = false;
        }
      }
    }

    /// <summary>
    /// Saves the content of the <see cref="T:SheetView"/> to a file.
    /// </summary>
    /// <param name="stream">The <see cref="T:System.IO.Stream" /> to save to.</param>
    /// <param name="saveOption">The data type of the XML data to save: Data only, data and style,
    ///                            or data, style, and settings.
    /// </param>
    /// <returns><b>true</b> on success.</returns>
    public bool Save(Stream stream, SaveXMLOptions saveOption)
    {
      return SpreadSerializer.SaveXml(this, stream, saveOption);
    }

    /// <summary>
    /// Saves the content of the <see cref="T:SheetView"/> to a file.
    /// </summary>
    /// <param name="stream">The output stream to save the XML data to.</param>
    /// <param name="dataOnly">
    /// <para><b>true</b>, to save data only;</para>
    /// <para><b>false</b>, to save the entire XML data document.</para>
    /// </param>
    /// <returns><b>true</b> on success.</returns>
    public bool Save(Stream stream, bool dataOnly)
    {
      return SpreadSerializer.SaveXml(this, stream, dataOnly);
    }

    /// <summary>
    /// Loads the sheet from a file.
    /// </summary>
    /// <param name="fileName">The name of the file to open.</param>
    /// <returns><b>true</b> on success.</returns>
    public bool Open(string fileName)
    {
      var ralraNo = RalraNo;
      CloseModelessForms();
      FileStream fileStream = null;
      // The file is parsed on its own first, before Reset clears the sheet. A file that is not
      // well-formed XML then fails while the current sheet contents are still intact.
      var xmlDocument = new XmlDocument();
      // A null resolver stops the parse from fetching external DTDs or entities named in the file.
      xmlDocument.XmlResolver = null;
      try
      {
        xmlDocument.Load(fileName);
      }
      catch
      {
        // Any failure while parsing is reported as an ArgumentException, whatever the underlying
        // cause was.
        throw new ArgumentException();
      }

      var opened = false;
      try
      {
        // Reset runs before the serializer reads, so the loaded content does not mix with the
        // earlier state of the sheet.
        Reset();
        fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        opened = SpreadSerializer.OpenXml(this, fileStream);
        var fe = worksheet.Workbook.FormulaEngine;
        // The engine's current setting is saved here so it can be put back after the formulas are
        // loaded.
        var isRequireFullSyntax = fe.GetIsRequiredFullSyntax();
        // Formulas in the file are read with full syntax and the invariant culture. Separators
        // such as "," and "." then parse the same on every machine locale. Both settings are
        // restored once loading finishes.
        fe.SetIsRequiredFullSyntax(true);
        GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(CultureInfo.InvariantCulture);
        LoadFormulas(false);
        LoadValidationsAfterImport();
        if (conditionalFormattingModel is SheetConditionalFormattingModel sheetConditionalFormattingModel)
        {
          sheetConditionalFormattingModel.AttachView(this, true, false);
        }

        if (GetFirstOwnerSpread() != null)
        {
          var sheets = GetFirstOwnerSpread().GetRootWorkbook().Sheets;
          foreach (SheetView sheetView in sheets)
          {
            if (sheetView != this)
            {
              sheetView.LoadFormulas(true);
              sheetView.RefreshDataModel();
            }
          }

          GetFirstOwnerSpread().GetRootWorkbook().ResetAllLayouts(false);
        }

        fe.SetIsRequiredFullSyntax(isRequireFullSyntax);
        GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();
        fileStream.Close();
      }

      finally
      {
        // The stream is closed on both paths. It was also closed inside the try block, and a
        // second Close on a FileStream has no effect.
        if (fileStream != null)
          fileStream.Close();
      }

      return opened;
    }

    /// <summary>
    /// Loads the sheet from a stream.
    /// </summary>
    /// <param name="stream">An open <see cref="T:System.IO.Stream" /> type object.</param>
    public bool Open(Stream stream)
    {
      return OpenCore(stream, true);
    }

    /// <summary>
    /// The refresh flag controls whether the root workbook is recalculated after the load.
    /// Open(Stream) always passes true. Unlike Open(string), this path leaves the formula engine's
    /// syntax and culture settings alone and does not reload the other sheets.
    /// </summary>
    internal bool OpenCore(Stream input, bool refresh)
    {
      CloseModelessForms();
      // The caller's stream is read but never closed here, so its ownership stays with the caller.
      if (input == null)
      {
        throw new ArgumentNullException("stream");
      }

      var opened = SpreadSerializer.OpenXml(this, input);
      LoadFormulas(false);
      if (refresh)
      {
        RalraNo ralraNo = RalraNo;
        if (ralraNo != null)
        {
          ralraNo.GetRootWorkbook().ResetAllLayouts(false);
        }
      }

      return opened;
    }

    /// <summary>
    /// Gets the clip string from a specified range in the sheet.
    /// </summary>
    /// <param name="row">The first row of the clip.</param>
    /// <param name="column">The first column of the clip.</param>
    /// <param name="rowCount">The rows to include in the clip.</param>
    /// <param name="columnCount">The columns to include in the clip</param>
    /// <returns>The clip string contains values and formulas within the range.</returns>
    public string GetClip(int row, int column, int rowCount, int columnCount)
    {
      // Only -1 ("whole sheet" in this axis) and valid indexes are accepted. For example, with 10
      // rows, anything from -1 to 9 passes and 10 throws.
      if (row < -1 || dataModel.RowCount <= row)
      {
        throw new ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (dataModel.RowCount - 1).ToString()));
      }

      if (column < -1 || dataModel.ColumnCount <= column)
      {
        throw new ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (dataModel.ColumnCount - 1).ToString()));
      }

      if (rowCount < -1)
      {
        throw new ArgumentOutOfRangeException("rowCount");
      }

      if (columnCount < -1)
      {
        throw new ArgumentOutOfRangeException("columnCount");
      }

      // A count of -1, or one that runs past the edge, is clipped to the cells that remain. For
      // example, with 10 columns, column 7 and columnCount 5 give 3. When the column is -1 this
      // yields ColumnCount + 1, which BuildClipText then replaces.
      if (columnCount == -1 || columnCount > dataModel.ColumnCount - column)
      {
        columnCount = dataModel.ColumnCount - column;
      }

      if (rowCount == -1 || rowCount > dataModel.RowCount - row)
      {
        rowCount = dataModel.RowCount - row;
      }

      var range = new CellRange(row, column, rowCount, columnCount);
      // false here means formulas are kept in the clip text. GetClipValue passes true to get
      // values only.
      return BuildClipText(range, false);
    }

    /// <summary>
    /// Gets the clip value from a specified range in the sheet.
    /// </summary>
    /// <param name="row">The first row of the clip.</param>
    /// <param name="column">The first column of the clip.</param>
    /// <param name="rowCount">The rows to include in the clip.</param>
    /// <param name="columnCount">The columns to include in the clip</param>
    /// <returns>The clip value only contain values (not formulas).</returns>
    public string GetClipValue(int row, int column, int rowCount, int columnCount)
    {
      if (row < -1 || dataModel.RowCount <= row)
      {
        throw new ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (dataModel.RowCount - 1).ToString()));
      }

      if (column < -1 || dataModel.ColumnCount <= column)
      {
        throw new ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (dataModel.ColumnCount - 1).ToString()));
      }

      if (rowCount < -1)
      {
        throw new ArgumentOutOfRangeException("rowCount");
      }

      if (columnCount < -1)
      {
        throw new ArgumentOutOfRangeException("columnCount");
      }

      if (columnCount == -1 || columnCount > dataModel.ColumnCount - column)
      {
        columnCount = dataModel.ColumnCount - column;
      }

      if (rowCount == -1 || rowCount > dataModel.RowCount - row)
      {
        rowCount = dataModel.RowCount - row;
      }

      var range = new CellRange(row, column, rowCount, columnCount);
      // true means only values are written, with no formulas, which is the difference from
      // GetClip.
      return BuildClipText(range, true);
    }

    /// <summary>
    /// Builds tab-separated, CRLF-terminated text for the clipboard. A row or column of -1 in the
    /// range means "all", and it also turns on header and footer output. Column header rows are
    /// written first, then the data rows, each led by its row header cells when all columns are
    /// selected, then the footer rows.
    /// </summary>
    private string BuildClipText(CellRange cellRange, bool valuesOnly)
    {
      bool selectedAllColumns;
      bool selectedAllRows;
      bool footerSelected;
      int r;
      int c;
      int rCount;
      int cCount;
      var stringBuilder = new StringBuilder();
      r = cellRange.Row;
      c = cellRange.Column;
      rCount = cellRange.RowCount;
      cCount = cellRange.ColumnCount;
      selectedAllColumns = (c == -1);
      selectedAllRows = (r == -1);
      // The footer is written only when whole columns are requested (row == -1) and the footer is
      // visible. It follows the same rule as the column headers, so a partial selection never
      // picks up header or footer text.
      footerSelected = (ColumnFooter.Visible && r == -1);
      // When the row is -1, the count is replaced by the full model count. This ignores the
      // inflated rowCount that GetClip computes for -1, for example RowCount - (-1) = RowCount +
      // 1.
      if (r == -1)
      {
        r = 0;
        rCount = dataModel.RowCount;
      }

      if (c == -1)
      {
        c = 0;
        cCount = dataModel.ColumnCount;
      }

      string str;
      int i;
      if (selectedAllRows)
      {
        // Column header rows are written only when all rows are selected. They cover the same
        // columns (c, cCount) as the data, so the header cells line up above their data.
        for (var counter = 0; counter < columnHeaderDataModel.RowCount; counter++)
        {
          str = SpreadSerializer.ExportRangeTextFull(this, counter, c, 1, cCount, valuesOnly, false, true, false, "\r\n", "\t", null, false, false, false, false);
          stringBuilder.Append(str);
          // If a row exports as empty, it is padded with one tab per column. This keeps the pasted
          // grid the same width. A single column gets no padding, so its empty line stays a bare
          // CRLF.
          if (str.Length == 0 && cCount > 1)
          {
            for (i = 0; i < cCount; i++)
              stringBuilder.Append("\t");
          }

          // Every logical row must end in exactly one CRLF, so one is added only when the exporter
          // did not already end the text with one.
          if (!str.EndsWith("\r\n"))
            stringBuilder.Append("\r\n");
        }
      }

      for (var counter = r; counter <= r + rCount - 1; counter++)
      {
        if (selectedAllColumns)
        {
          // With whole rows selected across all columns, the row header cells lead each line. When
          // they export as empty, one tab is written per header column, so the data columns still
          // start at the same offset.
          str = SpreadSerializer.ExportRangeTextFull(this, counter, 0, 1, rowHeaderDataModel.ColumnCount, valuesOnly, true, false, false, "\r\n", "\t", null, false, false, false, false);
          stringBuilder.Append(str);
          // This padding check has no cCount > 1 condition, unlike the data rows, so a single
          // header column still gets its tab separator.
          if (str.Length == 0)
          {
            for (i = 0; i < rowHeaderDataModel.ColumnCount; i++)
              stringBuilder.Append("\t");
          }
        }

        str = SpreadSerializer.ExportRangeTextFull(this, counter, c, 1, cCount, valuesOnly, false, false, false, "\r\n", "\t", null, false, false, false, false);
        stringBuilder.Append(str);
        if (str.Length == 0 && cCount > 1)
        {
          for (i = 0; i < cCount; i++)
            stringBuilder.Append("\t");
        }

        if (!str.EndsWith("\r\n"))
          stringBuilder.Append("\r\n");
      }

      if (footerSelected)
      {
        // Footer rows use the footer flag of the exporter and the same column span as the data, so
        // their cells line up with the data columns.
        for (var counter = 0; counter < ColumnFooterDataModel2.RowCount; counter++)
        {
          str = SpreadSerializer.ExportRangeTextFull(this, counter, c, 1, cCount, valuesOnly, false, false, true, "\r\n", "\t", null, false, false, false, false);
          stringBuilder.Append(str);
          if (str.Length == 0 && cCount > 1)
          {
            for (i = 0; i < cCount; i++)
              stringBuilder.Append("\t");
          }

          if (!str.EndsWith("\r\n"))
            stringBuilder.Append("\r\n");
        }
      }

      return stringBuilder.ToString();
    }

    /// <summary>
    /// Sets the clip in the special paste mode to a region.
    /// </summary>
    /// <param name="row">The first row to receive the clip.</param>
    /// <param name="column">The first column to receive the clip.</param>
    /// <param name="rowCount">The rows to receive the clip.</param>
    /// <param name="columnCount">The columns to receive the clip</param>
    /// <param name="value">The <see cref="T:System.String"/> to paste.</param>
    /// <param name="pasteOption">An option of how to paste the data.</param>
    public void SetClipSpecial(int row, int column, int rowCount, int columnCount, object value, ClipboardPasteOptions pasteOption)
    {
      // Without header flags, neither row headers nor column headers are pasted.
      SetClipSpecial(row, column, rowCount, columnCount, value, pasteOption, false, false);
    }

    /// <summary>
    /// Sets the clip in the special paste mode to a region.
    /// </summary>
    /// <param name="row">The first row to receive the clip.</param>
    /// <param name="column">The first column to receive the clip.</param>
    /// <param name="rowCount">The rows to receive the clip.</param>
    /// <param name="columnCount">The columns to receive the clip</param>
    /// <param name="value">The <see cref="T:System.String"/> to paste.</param>
    /// <param name="pasteOption">An option of how to paste the data.</param>
    /// <param name="rowHeader">Specifies whether to paste row header or not.</param>
    /// <param name="columnHeader">Specifies whether to paste column header or not.</param>
    public void SetClipSpecial(int row, int column, int rowCount, int columnCount, object value, ClipboardPasteOptions pasteOption, bool rowHeader, bool columnHeader)
    {
      SetClipSpecialWithFilter(row, column, rowCount, columnCount, value, pasteOption, rowHeader, columnHeader, false, false, false);
    }

    /// <summary>
    /// Sets the clip in the special paste mode to a region.
    /// </summary>
    /// <param name="row">The first row to receive the clip.</param>
    /// <param name="column">The first column to receive the clip.</param>
    /// <param name="rowCount">The rows to receive the clip.</param>
    /// <param name="columnCount">The columns to receive the clip</param>
    /// <param name="value">The <see cref="T:System.String"/> to paste.</param>
    /// <param name="pasteOption">An option of how to paste the data.</param>
    /// <param name="rowHeader">Specifies whether to paste row header or not.</param>
    /// <param name="columnHeader">Specifies whether to paste column header or not.</param>
    /// <param name="filterBar">Specifies whether to paste filter bar or not.</param>
    public void SetClipSpecial(int row, int column, int rowCount, int columnCount, object value, ClipboardPasteOptions pasteOption, bool rowHeader, bool columnHeader, bool filterBar)
    {
      SetClipSpecialWithFilter(row, column, rowCount, columnCount, value, pasteOption, rowHeader, columnHeader, false, false, filterBar);
    }

    internal void SetClipSpecialCore(int row, int column, int rowCount, int columnCount, object value, ClipboardPasteOptions pasteOption, bool rowHeader, bool columnHeader, bool clipBasedOffset, bool keepFormula)
    {
      SetClipSpecialWithFilter(row, column, rowCount, columnCount, value, pasteOption, rowHeader, columnHeader, clipBasedOffset, keepFormula, false);
    }

    /// <summary>
    /// All public paste overloads end here. Only clipBasedOffset, keepFormula and filterBar differ
    /// between callers, and every remaining argument to PasteCellInfoRange is fixed.
    /// </summary>
    internal void SetClipSpecialWithFilter(int row, int column, int rowCount, int columnCount, object value, ClipboardPasteOptions pasteOption, bool rowHeader, bool columnHeader, bool clipBasedOffset, bool keepFormula, bool filterBar)
    {
      PasteCellInfoRange(row, column, rowCount, columnCount, value, pasteOption, rowHeader, columnHeader, clipBasedOffset, keepFormula, filterBar, null, null, true, false, false, false, false);
    }

    #endregion
  }
}
