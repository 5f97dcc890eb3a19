/*
 * Provides Excel import and export, XML save and load, merged-cell lookup and active-sheet
 * shortcuts for the RalraNo control. Excel work goes through an ExcelFileOperations helper kept in
 * excelFile; any method that needs it creates it on first use and then reuses it. XML save hands
 * the control to SpreadSerializer, which calls back into the ISerialize* implementations here.
 * Those write four sections (Settings, Styles, Presentation, Data), each holding workbook-level
 * values followed by one indexed Sheet element per sheet. The merge lookups find the viewport
 * panes the control has rendered, move sheet coordinates into each pane's local coordinates, and
 * move the results back.
 */
using System;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Web.Caching;
using System.Xml;
using System.Xml.Serialization;
using FarPoint.Web.Spread.Design;
using FarPoint.Web.Spread.Model;
using FarPoint.Excel;
using FarPoint.CalcEngine;
using System.Diagnostics;

namespace FarPoint.Web.Spread
{
    /// <include file='CommonDocs.xml' path='CommonDocs/Spread[@name="Class"]/*'/>
    public partial class RalraNo : WebControl, IPostBackDataHandler, IPostBackEventHandler, INamingContainer, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, IInternalCommunication
    {
        #region Open

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/OpenMethod/Method[@name="Stream-String-String"]/*'/>
        public bool OpenExcel(Stream stream, String spreadSheetName, String excelSheetName)
        {
            // An index of -1 together with a non-empty spreadSheetName means the target sheet is
            // chosen by name, so the core overload does not reset the workbook.
            return OpenExcel(null, stream, -1, spreadSheetName, -1, excelSheetName, ExcelOpenFlags.NoFlagsSet, null);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/OpenMethod/Method[@name="Stream-Int-Int"]/*'/>
        public bool OpenExcel(Stream stream, int spreadSheetIndex, int excelSheetIndex)
        {
            // Passing null for both names makes the two indexes the only selectors.
            return OpenExcel(null, stream, spreadSheetIndex, null, excelSheetIndex, null, ExcelOpenFlags.NoFlagsSet, null);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/OpenMethod/Method[@name="Stream-Int-Int-ExcelWarningList"]/*'/>
        public bool OpenExcel(Stream stream, int spreadSheetIndex, int excelSheetIndex, ExcelWarningList warningList)
        {
            return OpenExcel(null, stream, spreadSheetIndex, null, excelSheetIndex, null, ExcelOpenFlags.NoFlagsSet, warningList);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/OpenMethod/Method[@name="Stream-ExcelOpenFlags"]/*'/>
        public bool OpenExcel(Stream stream, ExcelOpenFlags excelOpenFlags)
        {
            // With both indexes at -1 and both names null, the core overload resets the whole
            // control before loading.
            return OpenExcel(null, stream, -1, null, -1, null, excelOpenFlags, null);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/OpenMethod/Method[@name="Stream-ExcelOpenFlags-ExcelWarningList"]/*'/>
        public bool OpenExcel(Stream stream, ExcelOpenFlags excelOpenFlags, ExcelWarningList warningList)
        {
            return OpenExcel(null, stream, -1, null, -1, null, excelOpenFlags, warningList);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/OpenMethod/Method[@name="Stream-Int-String-ExcelOpenFlags"]/*'/>
        public bool OpenExcel(Stream stream, int spreadSheetIndex, String excelSheetName, ExcelOpenFlags excelOpenFlags)
        {
            // Mixes selectors: the Spread sheet is chosen by index and the Excel sheet by name,
            // with the Excel index left at -1.
            return OpenExcel(null, stream, spreadSheetIndex, null, -1, excelSheetName, excelOpenFlags, null);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/OpenMethod/Method[@name="Stream-String-String-ExcelOpenFlags"]/*'/>
        public bool OpenExcel(Stream stream, String spreadSheetName, String excelSheetName, ExcelOpenFlags excelOpenFlags)
        {
            return OpenExcel(null, stream, -1, spreadSheetName,-1, excelSheetName, excelOpenFlags, null);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/OpenMethod/Method[@name="Stream-Int-Int-ExcelOpenFlags"]/*'/>
        public bool OpenExcel(Stream stream, int spreadSheetIndex, int excelSheetIndex, ExcelOpenFlags excelOpenFlags)
        {
            return OpenExcel(null, stream, spreadSheetIndex, null, excelSheetIndex, null, excelOpenFlags, null);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/OpenMethod/Method[@name="Stream-Int-Int-ExcelOpenFlags-ExcelWarningList"]/*'/>
        public bool OpenExcel(Stream stream, int spreadSheetIndex, int excelSheetIndex, ExcelOpenFlags excelOpenFlags, ExcelWarningList warningList)
        {
            return OpenExcel(null, stream, spreadSheetIndex, null, excelSheetIndex, null, excelOpenFlags, warningList);
        }
        
        /// <summary>
        /// Core of every OpenExcel overload: it clears the target of the load and then hands the
        /// stream or file name on to excelFile. With index -1 and no name, the whole control is
        /// reset. With an index in range, only that sheet is replaced by a blank SheetView. For
        /// example, with 3 sheets and index 1, sheets 0 and 2 are kept. An out-of-range index such
        /// as 5 with 3 sheets clears nothing and is passed through unchanged.
        /// </summary>
        bool OpenExcel(string fileName, Stream stream, int spreadSheetIndex, string spreadSheetName, int excelSheetIndex, string excelSheetName, ExcelOpenFlags excelOpenFlags, ExcelWarningList warningList)
		{
			bool result = true;
			try
			{
                // Lazy creation, as in every Excel entry point, so one helper bound to this
                // control serves all later calls.
                if (excelFile == null)
                {
                    excelFile = new ExcelFileOperations(this);
                }
                // -1 is the "no index" marker; it is also the value every name-based overload
                // passes.
                if (spreadSheetIndex == -1)
                {
                    if ((spreadSheetName == null || spreadSheetName.Length == 0))
                    {
                        this.Reset();
                    }
                }
                else
                {
                    // RemoveAt followed by Insert at the same position keeps the sheet order and
                    // count unchanged while throwing away the old sheet's content.
                    if (spreadSheetIndex >= 0 && spreadSheetIndex < this.Sheets.Count)
                    {
                        this.Sheets.RemoveAt(spreadSheetIndex);
                        this.Sheets.Insert(spreadSheetIndex, new SheetView());
                    }
                }
                // The helper gets the original arguments, including -1 and null markers, so it
                // makes its own choice of source and target sheets.
                result = excelFile.OpenExcel(fileName, stream, spreadSheetIndex, spreadSheetName, excelSheetIndex, excelSheetName, excelOpenFlags, warningList);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			// Returns true only when the helper reports success; any exception raised during
			// preparation or loading is thrown again.
			return result;
		}

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/GetExcelSheetNamesMethod/Method/*'/>
        public static string[] GetExcelSheetNames(Stream stream)
        {
            // Static, so a caller can list the sheet names in a workbook before choosing an index
            // or name for OpenExcel, without needing a control instance.
            return ExcelFileOperations.GetExcelSheetNames(stream);
        }
      
        // SaveExcel
        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/SaveExcelMethod/Method[@name="Stream"]/*'/>
        public bool SaveExcel(Stream stream)
		{
            if (excelFile == null)
            {
                excelFile = new ExcelFileOperations(this);
            }
            // Saves with no flags, so custom headers are not written.
            return this.SaveExcel(stream, ExcelSaveFlags.NoFlagsSet, null);
		}

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/SaveExcelMethod/Method[@name="Stream-ExcelWarningList"]/*'/>
        public bool SaveExcel(Stream stream, ExcelWarningList warningList)
        {
            return this.SaveExcel(stream, ExcelSaveFlags.NoFlagsSet, warningList);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/SaveExcelMethod/Method[@name="Stream-ExcelSaveFlags"]/*'/>
        public bool SaveExcel(Stream stream, ExcelSaveFlags saveFlags)
        {
            return this.SaveExcel(stream, saveFlags, null);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/SaveExcelMethod/Method[@name="Stream-ExcelSaveFlags-ExcelWarningList"]/*'/>
        public bool SaveExcel(Stream stream, ExcelSaveFlags saveFlags, ExcelWarningList warningList)
        {
            if (excelFile == null)
            {
                excelFile = new ExcelFileOperations(this);
            }
            // Every stream-based SaveExcel overload ends here, passing the flags straight to the
            // helper.
            return excelFile.SaveExcel(stream, saveFlags, warningList);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/SaveMethod/Method/*'/>
        public bool Save(string fileName, bool dataOnly)
        {
            // XML save, not Excel; dataOnly is passed to the serializer. The full save runs
            // through ISerializeSupport.Serialize below.
            return SpreadSerializer.SaveXml(this, fileName, dataOnly);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/SaveMethod/Method/*'/>
        public bool Save(Stream stream, bool dataOnly)
        {
            return SpreadSerializer.SaveXml(this, stream, dataOnly);
        }
        
        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/SaveExcelMethod/Method[@name="String"]/*'/>
        public bool SaveExcel(string fileName)
        {
            if (excelFile == null)
            {
                excelFile = new ExcelFileOperations(this);
            }
            // IncludeHeaders.None maps to ExcelSaveFlags.NoFlagsSet in the overload it calls.
            return SaveExcel(fileName, IncludeHeaders.None, null);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/SaveExcelMethod/Method[@name="String-ExcelWarningList"]/*'/>
        public bool SaveExcel(string fileName, ExcelWarningList warningList)
        {
            return this.SaveExcel(fileName, IncludeHeaders.None, warningList);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/SaveExcelMethod/Method[@name="String-IncludeHeaders"]/*'/>
        public bool SaveExcel(string fileName, IncludeHeaders includeHeaders)
        {
            return SaveExcel(fileName, includeHeaders, null);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/SaveExcelMethod/Method[@name="String-IncludeHeaders-ExcelWarningList"]/*'/>
        public bool SaveExcel(string fileName, IncludeHeaders includeHeaders, ExcelWarningList warningList)
        {
            // Converts the IncludeHeaders choice into ExcelSaveFlags. For example, BothCustomOnly
            // becomes SaveCustomColumnHeaders | SaveCustomRowHeaders, and ColumnHeadersCustomOnly
            // becomes SaveCustomColumnHeaders alone.
            if (excelFile == null)
            {
                excelFile = new ExcelFileOperations(this);
            }
            // Any value not matched below, None included, keeps this default, so no headers are
            // saved.
            ExcelSaveFlags excelSaveFlags = ExcelSaveFlags.NoFlagsSet;
            if (includeHeaders == IncludeHeaders.BothCustomOnly)
            {
                excelSaveFlags = ExcelSaveFlags.SaveCustomColumnHeaders | ExcelSaveFlags.SaveCustomRowHeaders;
            }
            else if (includeHeaders == IncludeHeaders.ColumnHeadersCustomOnly)
            {
                excelSaveFlags = ExcelSaveFlags.SaveCustomColumnHeaders;
            }
            else if (includeHeaders == IncludeHeaders.RowHeadersCustomOnly)
            {
                excelSaveFlags = ExcelSaveFlags.SaveCustomRowHeaders;
            }
            return this.excelFile.SaveExcel(fileName, excelSaveFlags, warningList);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/SaveExcelMethod/Method[@name="String-ExcelSaveFlags-ExcelWarningList"]/*'/>
        public bool SaveExcel(string fileName, ExcelSaveFlags excelSaveFlags, ExcelWarningList warningList)
        {
            if (excelFile == null)
            {
                excelFile = new ExcelFileOperations(this);
            }
            // File-name counterpart of the stream overload; the caller's flags are used as given,
            // with no IncludeHeaders mapping.
            return excelFile.SaveExcel(fileName, excelSaveFlags, warningList);
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/SaveExcelMethod/Method[@name="String-ExcelSaveFlags"]/*'/>
        public bool SaveExcel(string fileName, ExcelSaveFlags excelSaveFlags)
        {
            return SaveExcel(fileName, excelSaveFlags, null);
        }

        #endregion

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/GetMergeCellMethod/Method[@name="Int-Int"]/*'/>
        public CellRange GetMergeCell(int row, int column)
        {
            // The four panes come from a 2x2 layout. The first row holds the frozen corner (fPane)
            // and the frozen rows that scroll sideways (rPane). The second row holds the frozen
            // columns (lPane) and the main scrolling area (brPane).
            Viewport fPane = null;
            Viewport rPane = null;
            Viewport lPane = null;
            Viewport brPane = null;

            SheetView activeSheet = this.ActiveSheetView;
            // Returns null when there is no active sheet, so callers must handle null as well as
            // "no merge at this cell".
            if (activeSheet == null)
            {
                return null;
            }

            int frozenRowCount = activeSheet.FrozenRowCount;
            int frozenColumnCount = activeSheet.FrozenColumnCount;
            // For firefox the panes are treated as unfrozen, so any frozen rows and columns are
            // left out of the coordinate shifts below.
            if (firefox)
            {
                frozenColumnCount = frozenRowCount = 0;
            }

            // If the "vpholder" container exists, the control rendered split panes as a table;
            // otherwise the single viewport field is used as the scrolling pane.
            Control c = FindControl("vpholder");
            if (c != null)
            {
                Table t = c.Controls[0] as Table;
                fPane = t.Rows[0].Cells[0].Controls[0] as Viewport;
                if (t.Rows[0].Cells.Count > 1)
                    rPane = t.Rows[0].Cells[1].Controls[0] as Viewport;
                if (t.Rows.Count > 1)
                {
                    lPane = t.Rows[1].Cells[0].Controls[0] as Viewport;
                    if (t.Rows[1].Cells.Count > 1)
                        brPane = t.Rows[1].Cells[1].Controls[0] as Viewport;
                }
                // Moves the panes up one role when there are no frozen rows. The first table row
                // is then the only row, so its cells act as the left and scrolling panes.
                if (frozenRowCount == 0)
                {
                    lPane = fPane;
                    brPane = rPane;
                    fPane = null;
                    rPane = null;
                }
                // Moves the panes again when there are no frozen columns. Traced with both counts
                // at 0: the first step sets lPane to cell [0,0] and brPane to cell [0,1]. This
                // step then sets brPane to cell [0,0] and clears the others, so that single
                // viewport becomes the scrolling pane.
                if (frozenColumnCount == 0)
                {
                    rPane = fPane;
                    brPane = lPane;
                    lPane = null;
                    fPane = null;
                }
            }
            else
                brPane = this.viewport;
            // Returns null when the layout yielded no usable viewport.
            if (fPane == null && rPane == null && lPane == null && brPane == null)
                return null;

            int topRow      = activeSheet.TopRow;
            int addRow      = 0;
            int addColumn   = 0;
            CellRange range = null;

            // Tries the scrolling pane first, but only for cells past the frozen area. Its first
            // visible row is taken as TopRow, or as the frozen row count when TopRow is 0.
            // Example: 2 frozen rows, TopRow 0, row 5 is asked for as pane row 3. With TopRow 10,
            // sheet row 12 becomes pane row 2.
            if (brPane != null && row >= frozenRowCount && column >= frozenColumnCount)
            {
                addRow      = (topRow == 0) ? frozenRowCount : topRow;
                range       = brPane.GetMergeCell(row - addRow, column - frozenColumnCount);
                addColumn   = frozenColumnCount;
            }
            // The frozen corner uses sheet coordinates directly, so no shift is applied to the
            // query.
            if (range == null && fPane != null)
            {
                range       = fPane.GetMergeCell(row, column);
            }
            // Frozen-row strip: rows are unshifted, and columns are offset by the frozen column
            // count.
            if (range == null && rPane != null && column >= frozenColumnCount)
            {
                range       = rPane.GetMergeCell(row, column - frozenColumnCount);
                addColumn   = frozenColumnCount;
            }
            // Frozen-column strip: columns are unshifted, and rows are offset the same way as in
            // the scrolling pane.
            if (range == null && lPane != null && row >= frozenRowCount)
            {
                addRow      = (topRow == 0) ? frozenRowCount : topRow;
                range       = lPane.GetMergeCell(row - addRow, column);
            }

            // Turns the pane-local result back into sheet coordinates. Example: pane row 3 plus
            // addRow 2 is reported as sheet row 5. Span sizes are kept as they are.
            if (range != null)
            {
                return new CellRange(range.Row + addRow, range.Column + addColumn, range.RowCount, range.ColumnCount);
            }

            return null;
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/GetMergeCellsMethod/Method[@name="Int-Int-Int-Int"]/*'/>
        public ArrayList GetMergeCells(int row, int column, int rowCount, int columnCount)
        {
            // Same pane discovery as GetMergeCell, but it gathers every merge that overlaps the
            // requested block from all panes instead of stopping at the first match.
            Viewport fPane = null;
            Viewport rPane = null;
            Viewport lPane = null;
            Viewport brPane = null;

            SheetView activeSheet = this.ActiveSheetView;
            if (activeSheet == null)
            {
                return null;
            }

            int frozenRowCount = activeSheet.FrozenRowCount;
            int frozenColumnCount = activeSheet.FrozenColumnCount;
            // Unlike GetMergeCell, this also ignores frozen rows and columns when client script is
            // off, not only for firefox.
            if (!EnableClientScript || firefox)
            {
                frozenColumnCount = frozenRowCount = 0;
            }

            Control c = FindControl("vpholder");
            if (c != null)
            {
                Table t = c.Controls[0] as Table;
                fPane = t.Rows[0].Cells[0].Controls[0] as Viewport;
                if (t.Rows[0].Cells.Count > 1)
                    rPane = t.Rows[0].Cells[1].Controls[0] as Viewport;
                if (t.Rows.Count > 1)
                {
                    lPane = t.Rows[1].Cells[0].Controls[0] as Viewport;
                    if (t.Rows[1].Cells.Count > 1)
                        brPane = t.Rows[1].Cells[1].Controls[0] as Viewport;
                }
                if (frozenRowCount == 0)
                {
                    lPane = fPane;
                    brPane = rPane;
                    fPane = null;
                    rPane = null;
                }
                if (frozenColumnCount == 0)
                {
                    rPane = fPane;
                    brPane = lPane;
                    lPane = null;
                    fPane = null;
                }
            }
            else
                brPane = this.viewport;
            if (fPane == null && rPane == null && lPane == null && brPane == null)
                return null;

            // Returns an empty list when no pane reports a merge, and null only for a missing
            // sheet or missing panes.
            int topRow          = activeSheet.TopRow;
            ArrayList list      = new ArrayList();

            if (brPane != null)
            {
                // The request origin is moved into pane-local coordinates. The shift passed to the
                // helper must equal the amount subtracted here, or the returned ranges would land
                // on the wrong sheet cells.
                IEnumerator enumerator = brPane.GetMergeCells(row - (topRow == 0 ? frozenRowCount : topRow), column - frozenColumnCount, rowCount, columnCount);
                GetMergeCells(list, (topRow == 0 ? frozenRowCount : topRow), frozenColumnCount, enumerator);
            }
            if (fPane != null)
            {
                // The frozen corner needs no shift, so the helper is given 0, 0.
                IEnumerator enumerator = fPane.GetMergeCells(row, column, rowCount, columnCount);
                GetMergeCells(list, 0, 0, enumerator);
            }
            if (rPane != null)
            {
                // Only the column is offset, so only frozenColumnCount is added back.
                IEnumerator enumerator = rPane.GetMergeCells(row, column - frozenColumnCount, rowCount, columnCount);
                GetMergeCells(list, 0, frozenColumnCount, enumerator);
            }
            if (lPane != null)
            {
                // Only the row is offset, using the same TopRow-or-frozen-count rule as the
                // scrolling pane.
                IEnumerator enumerator = lPane.GetMergeCells(row - (topRow == 0 ? frozenRowCount : topRow), column, rowCount, columnCount);
                GetMergeCells(list, (topRow == 0 ? frozenRowCount : topRow), 0, enumerator);

            }
            return list;
        }

        /// <summary>
        /// Reads each range from a pane's enumerator, adds rowAdj and colAdj to move it into sheet
        /// coordinates, and appends it. The check against ranges already in the list uses
        /// ArrayList.Contains, which compares with CellRange's Equals. A null enumerator adds
        /// nothing.
        /// </summary>
        void GetMergeCells(ArrayList list, int rowAdj, int colAdj, IEnumerator it)
        {
            if (it != null)
            {
                while (it.MoveNext())
                {
                    CellRange range = it.Current as CellRange;
                    CellRange adjRange = new CellRange(range.Row + rowAdj, range.Column + colAdj, range.RowCount, range.ColumnCount);
                    if (!list.Contains(adjRange))
                    {
                        list.Add(adjRange);
                    }
                }
            }
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/GetTabTextMethod/Method/*'/>
        public string GetTabText(int index)
        {
            // A stored non-empty SheetName takes priority over the generated label.
            if (index >= 0 && index < Sheets.Count && Sheets[index].SheetName != null && Sheets[index].SheetName.Length > 0)
            {
                return Sheets[index].SheetName;
            }
            else if (index >= 0)
            {
                // Generated label is one-based: index 0 gives "Sheet1" and index 2 gives "Sheet3".
                // This also applies to indexes past the last sheet.
                return "Sheet" + (index + 1);
            }
            // Negative indexes produce an empty string rather than an exception.
            return string.Empty;
        }

        #region WebControl Containers
        
        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/CellsProperty/Method/*'/>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Cells Cells
		{
            // These shortcuts all forward to the active sheet. Each returns null when
            // ActiveSheetViewIndex is outside sheetViews, for example when there are no sheets, so
            // callers must check for null.
            get
            {
                if (ActiveSheetViewIndex >= 0 && ActiveSheetViewIndex < sheetViews.Count)
                {
                    return sheetViews[ActiveSheetViewIndex].Cells;
                }
                return null;
            }
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/ColumnsProperty/Method/*'/>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Columns Columns
		{
			// Same active-sheet bounds check as Cells.
			get 
			{                
                if (ActiveSheetViewIndex >= 0 && ActiveSheetViewIndex < sheetViews.Count)
                {
                    return sheetViews[ActiveSheetViewIndex].Columns;
                }
                return null;
			}
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/RowsProperty/Method/*'/>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rows Rows
		{
			// Same active-sheet bounds check as Cells.
			get 
			{                
                if (ActiveSheetViewIndex >= 0 && ActiveSheetViewIndex < sheetViews.Count)
                {
                    return sheetViews[ActiveSheetViewIndex].Rows;
                }
                return null;
			}
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/ColumnHeaderProperty/Method/*'/>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ColumnHeader ColumnHeader
		{
			// Same active-sheet bounds check as Cells.
			get 
			{                
                if (ActiveSheetViewIndex >= 0 && ActiveSheetViewIndex < sheetViews.Count)
                {
                    return sheetViews[ActiveSheetViewIndex].ColumnHeader;
                }
                return null;
			}
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/ColumnFooterProperty/Method/*'/>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ColumnFooter ColumnFooter
		{
			// Same active-sheet bounds check as Cells.
			get 
			{                
                if (ActiveSheetViewIndex >= 0 && ActiveSheetViewIndex < sheetViews.Count)
                {
                    return sheetViews[ActiveSheetViewIndex].ColumnFooter;
                }
                return null;
			}
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/RowHeaderProperty/Method/*'/>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RowHeader RowHeader
		{
			// Same active-sheet bounds check as Cells.
			get 
			{                
                if (ActiveSheetViewIndex >= 0 && ActiveSheetViewIndex < sheetViews.Count)
                {
                    return sheetViews[ActiveSheetViewIndex].RowHeader;
                }
                return null;
			}
        }

        /// <include file='RalraNoDocs.xml' path='RalraNo/WebControl/SheetCornerProperty/Method/*'/>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SheetCorner SheetCorner
		{
			// Same active-sheet bounds check as Cells.
			get 
			{                
                if (ActiveSheetViewIndex >= 0 && ActiveSheetViewIndex < sheetViews.Count)
                {
                    return sheetViews[ActiveSheetViewIndex].SheetCorner;
                }
                return null;
			}
        }

        #endregion

        #region Switch Data, Settings and Styles

        /// <summary>
        /// Writes the top-level sections in a fixed order: Settings, then an optional Styles
        /// section, then Presentation, then Data. Deserialize finds sections by element name.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter w)
        {
            NamedStyleCollection    namedStyles = this.NamedStyles;
            bool                    styleSheetFlag = false;

            w.WriteComment("Settings Section - This section contains the workbook properties, and the sheet objects, properties and selections.");
            Serializer.SerializeSettings(this, "Settings", w);
            // A Styles section is needed when the workbook has named styles. It is also needed
            // when any sheet holds a NamedStyles collection that is not the same object as the
            // workbook's, even an empty one.
            if (namedStyles != null && namedStyles.Count > 0)
            {
                styleSheetFlag = true;
            }
            else
            {
                foreach (SheetView sheet in this.Sheets)
                {
                    // Reference comparison: a sheet sharing the workbook collection does not count
                    // as having its own styles.
                    if (sheet.NamedStyles != null && !object.ReferenceEquals(sheet.NamedStyles, namedStyles))
                    {
                        styleSheetFlag = true;
                    }
                }
            }
            if (styleSheetFlag)
            {
                w.WriteComment("Styles Section - This section contains the workbook and sheet named style collections.");
                Serializer.SerializeStyles(this, "Styles", w);
            }
            w.WriteComment("Presentation Section - This section contains the column and row properties, cell spans, and the sheet, column, row, and cell styles.");
            Serializer.SerializePresentation(this, "Presentation", w);
            w.WriteComment("Data Section - This section contains the sheet data.");
            // Data is written last. The result is always true; failures surface as exceptions from
            // the writer or serializer.
            Serializer.SerializeData(this, "Data", w);

            return true;
        }

        /// <summary>
        /// Writes a Workbook element with the child info objects and each property that differs
        /// from its default. It then writes one Sheet element per sheet with that sheet's settings,
        /// and the client events when present.
        /// </summary>
        bool ISerializeSettings.Serialize(XmlTextWriter w)
        {
            int count = this.Sheets.Count;
            bool sheetWritten = false;
            int j;

            w.WriteStartElement("Workbook");
            Serializer.SerializeObject(Tab, "TabInfo", w);
            Serializer.SerializeObject(this.CommandBar, "CommandBarInfo", w);
            Serializer.SerializeObject(this.Pager, "PagerInfo", w);
            Serializer.SerializeObject(this.HierBar, "HierBarInfo", w);
            Serializer.SerializeObject(this.TitleInfo, "TitleInfo", w);

            // Reads the raw ViewState entry rather than the property, so the stored setting is
            // what gets saved. True is used when no entry exists.
            bool enableClientScript = true;
            if (this.ViewState["EnableClientScript"] != null)
            {
                enableClientScript = (bool)this.ViewState["EnableClientScript"];
            }
            // Skipping default values keeps the XML small; a missing element means the default
            // when it is read back.
            if (!Serializer.IsDefaultValue(this, "EnableClientScript", enableClientScript))
            {
                w.WriteElementString("EnableClientScript", enableClientScript.ToString());
            }
            if (!Serializer.IsDefaultValue(this, "EncodeValue", EncodeValue))
            {
                w.WriteElementString("EncodeValue", EncodeValue.ToString());
            }
            if (!Serializer.IsDefaultValue(this, "EditModeReplace", EditModeReplace))
            {
                w.WriteElementString("EditModeReplace", EditModeReplace.ToString());
            }
            if (!Serializer.IsDefaultValue(this, "ActiveSheetViewIndex", ActiveSheetViewIndex))
            {
                w.WriteElementString("ActiveSheetViewIndex", ActiveSheetViewIndex.ToString());
            }
            if (!Serializer.IsDefaultValue(this, "MultiRangeSelection", MultiRangeSelection))
            {
                w.WriteElementString("MultiRangeSelection", MultiRangeSelection.ToString());
            }
            if (!Serializer.IsDefaultValue(this, "ClientAutoCalculation", ClientAutoCalculation))
            {
                w.WriteElementString("ClientAutoCalculation", ClientAutoCalculation.ToString());
            }
            if (!Serializer.IsDefaultValue(this, "EnableAjaxCall", EnableAjaxCall))
            {
                w.WriteElementString("EnableAjaxCall", EnableAjaxCall.ToString());
            }
            if (!Serializer.IsDefaultValue(this, "ExpandIconOnRight", ExpandIconOnRight))
            {
                w.WriteElementString("ExpandIconOnRight", ExpandIconOnRight.ToString());
            }
            if (!Serializer.IsDefaultValue(this, "HierarchicalView", HierarchicalView))
            {
                w.WriteElementString("HierarchicalView", HierarchicalView.ToString());
            }
            if (!Serializer.IsDefaultValue(this, "ProcessTab", ProcessTab))
            {
                w.WriteElementString("ProcessTab", ProcessTab.ToString());
            }
            if (!Serializer.IsDefaultValue(this, "AllowHeaderResize", AllowHeaderResize))
            {
                w.WriteElementString("AllowHeaderResize", AllowHeaderResize.ToString());
            }
            if (!Serializer.IsDefaultValue(this, "UseClipboard", UseClipboard))
            {
                w.WriteElementString("UseClipboard", UseClipboard.ToString());
            }
            if (!Serializer.IsDefaultValue(this, "SaveViewStateToSession", SaveViewStateToSession))
            {
                w.WriteElementString("SaveViewStateToSession", SaveViewStateToSession.ToString());
            }
            w.WriteEndElement();

            // The Sheets wrapper is opened only when the first sheet is reached, so a control with
            // zero sheets writes no empty Sheets element.
            for (j = 0; j < count; j++)
            {
                if (!sheetWritten)
                {
                    w.WriteStartElement("Sheets");
                    sheetWritten = true;
                }
                w.WriteStartElement("Sheet");
                // The index attribute records the sheet's position so it can be matched to the
                // right sheet when loaded.
                w.WriteAttributeString("index", j.ToString());
                Serializer.SerializeObject(Sheets[j], typeof(ISerializeSettings), null, w);
                w.WriteEndElement();
            }
            if (sheetWritten)
            {
                w.WriteEndElement();
            }
            // Client events are written only when the clientEvents field has been created.
            if (clientEvents != null)
            {
                Serializer.SerializeObject(clientEvents, "ClientEvents", w);
            }
            return true;
        }

        /// <summary>
        /// Writes the workbook's named styles when there are any. It then writes a Sheet element
        /// only for sheets with their own non-empty collection. Indexes may skip: if only sheet 2
        /// has its own styles, the single element carries index="2".
        /// </summary>
        bool ISerializeStyles.Serialize(XmlTextWriter w)
        {
            int             count           = this.Sheets.Count;
            bool            sheetWritten    = false;
            SheetView       sheet;
            NamedStyleCollection styles     = this.NamedStyles;
            int j;

            if (styles != null && styles.Count > 0)
            {
                Serializer.SerializeObject(styles, "NamedStyles", w);
            }
            for (j = 0; j < count; j++)
            {
                sheet = this.Sheets[j];
                NamedStyleCollection namedStyles = sheet.NamedStyles;
                // Leaves out sheets that share the workbook collection (already written above) and
                // sheets with an empty collection of their own.
                if (namedStyles != null && !object.ReferenceEquals(namedStyles, styles) && namedStyles.Count > 0)
                {
                    if (!sheetWritten)
                    {
                        w.WriteStartElement("Sheets");
                        sheetWritten = true;
                    }
                    w.WriteStartElement("Sheet");
                    w.WriteAttributeString("index", j.ToString());
                    Serializer.SerializeStyles(sheet, null, w);
                    w.WriteEndElement();
                }
            }
            // The Sheets wrapper is closed only if it was opened above.
            if (sheetWritten)
            {
                w.WriteEndElement();
            }
            return true;
        }

        /// <summary>
        /// Writes the cross-sheet reference setting with invariant culture. It then always writes a
        /// Sheets element, empty when there are no sheets, holding each sheet's data under its
        /// index.
        /// </summary>
        bool ISerializeData.Serialize(XmlTextWriter w)
        {
            int         count       = this.Sheets.Count;
            SheetView   sheet;

            w.WriteElementString("EnableCrossSheetReference", this.EnableCrossSheetReference.ToString(CultureInfo.InvariantCulture));
            
            w.WriteStartElement("Sheets");
            for (int j = 0; j < count; j++)
            {
                sheet = this.Sheets[j];
                w.WriteStartElement("Sheet");
                w.WriteAttributeString("index", j.ToString());
                Serializer.SerializeData(sheet, null, w);
                w.WriteEndElement();
            }
            w.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Same layout as the overload above; saveDataSource is passed down to each sheet's data
        /// serialization.
        /// </summary>
        bool ISerializeData.Serialize(XmlTextWriter w, bool saveDataSource)
        {
            int         count       = this.Sheets.Count;
            SheetView   sheet;

            w.WriteElementString("EnableCrossSheetReference", this.EnableCrossSheetReference.ToString(CultureInfo.InvariantCulture));

            w.WriteStartElement("Sheets");
            for (int j = 0; j < count; j++)
            {
                sheet = this.Sheets[j];
                w.WriteStartElement("Sheet");
                w.WriteAttributeString("index", j.ToString());
                Serializer.SerializeData(sheet, null, w, saveDataSource);
                w.WriteEndElement();
            }
            w.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Writes control-level appearance values and then each sheet's presentation under its
        /// index. BorderStyle, BorderColor, BorderWidth, the scroll bar colors and the focus
        /// rectangle settings are always written. Scroll bar policies are written only when not
        /// AsNeeded, and the tooltip only when non-empty.
        /// </summary>
        bool ISerializePresentation.Serialize(XmlTextWriter w)
        {
            int count = this.Sheets.Count;
            Serializer.SerializeEnum(this.BorderStyle, "BorderStyle", w);
            Serializer.SerializeColor(this.BorderColor, "BorderColor", w); 
            w.WriteElementString("BorderWidth", this.BorderWidth.ToString());
            if (this.HorizontalScrollBarPolicy != ScrollBarPolicy.AsNeeded)
            {
                Serializer.SerializeEnum(this.HorizontalScrollBarPolicy, "HorizontalScrollBarPolicy", w);
            }
            if (this.VerticalScrollBarPolicy != ScrollBarPolicy.AsNeeded)
            {
                Serializer.SerializeEnum(this.VerticalScrollBarPolicy, "VerticalScrollBarPolicy", w);
            }
            if (this.ToolTip != null && this.ToolTip.Length > 0)
            {
                w.WriteElementString("ToolTip", this.ToolTip);
            }
            w.WriteElementString("CommandBarOnBottom", this.CommandBarOnBottom.ToString());
            Serializer.SerializeColor(this.ScrollBar3DLightColor, "ScrollBar3DLightColor", w); 
            Serializer.SerializeColor(this.ScrollBarArrowColor, "ScrollBarArrowColor", w); 
            Serializer.SerializeColor(this.ScrollBarBaseColor, "ScrollBarBaseColor", w); 
            Serializer.SerializeColor(this.ScrollBarDarkShadowColor, "ScrollBarDarkShadowColor", w); 
            Serializer.SerializeColor(this.ScrollBarFaceColor, "ScrollBarFaceColor", w); 
            Serializer.SerializeColor(this.ScrollBarHighlightColor, "ScrollBarHighlightColor", w); 
            Serializer.SerializeColor(this.ScrollBarShadowColor, "ScrollBarShadowColor", w); 
            Serializer.SerializeColor(this.ScrollBarTrackColor, "ScrollBarTrackColor", w);
            // Invariant culture keeps the boolean text the same whatever the server culture is.
            w.WriteElementString("ShowFocusRectangle", this.ShowFocusRectangle.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeColor(this.FocusRectangleBorderColor, "FocusRectangleBorderColor", w);
            Serializer.SerializeEnum(this.FocusRectangleBorderStyle, "FocusRectangleBorderStyle", w);
            w.WriteElementString("GroupColumnHeaderCssClass", this.GroupColumnHeaderCssClass);
            w.WriteElementString("DragColumnCssClass", this.DragColumnCssClass);

            // Unlike Settings, this Sheets wrapper is written even when there are no sheets.
            w.WriteStartElement("Sheets");
            SheetView sheet;
            for (int j = 0; j < count; j++)
            {
                sheet = this.Sheets[j];
                w.WriteStartElement("Sheet");
                w.WriteAttributeString("index", j.ToString());
                Serializer.SerializePresentation(sheet, null, w);
                w.WriteEndElement();
            }
            w.WriteEndElement();
            return true;
        }
        #endregion

        #region Load Data, Settings and Styles
        /// <summary>
        /// Demands unrestricted code access security permission from callers before the control's
        /// state can be rebuilt from XML.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Unrestricted=true)]
        bool ISerializeSupport.Deserialize(XmlNodeReader r)
        {
            bool result = true;
            // Starts by assuming a data-only load. Any Settings, Styles or Presentation section
            // found clears the flag, so it stays true only when the XML holds nothing but a Data
            // section.
            loadingDataOnly = true;

            // ExtractNode consumes a whole section and leaves the reader on the node after it.
            // Clearing read skips the next Read, so a section that directly follows another is not
            // passed over.
            bool read = true;
            while(true)
            {
                if(read)
                {
                    if(!r.Read())
                    {
                        break;
                    }
                }
                else
                {
                    read = true;
                }
                // Elements with other names are not dispatched; the loop keeps reading into and
                // past them. Sections are handled in whatever order they appear in the XML.
                if(r.NodeType ==  XmlNodeType.Element)
                {
                    if(r.Name.Equals("Settings"))
                    {
                        loadingDataOnly = false;
                        ((ISerializeSettings)this).Deserialize(Serializer.ExtractNode(r));
                        read = false;
                    }
                    else if(r.Name.Equals("Styles"))
                    {
                        loadingDataOnly = false;
                        ((ISerializeStyles)this).Deserialize(Serializer.ExtractNode(r));
                        read = false;
                    }
                    else if(r.Name.Equals("Data"))
                    {
                        ((ISerializeData)this).Deserialize(Serializer.ExtractNode(r));
                        read = false;
                    }
                    else if(r.Name.Equals("Presentation"))
                    {
                        loadingDataOnly = false;
                        ((ISerializePresentation)this).Deserialize(Serializer.ExtractNode(r));
                        read = false;
                    }
                }
            }
            // Always returns true; parse or load failures surface as exceptions from the section
            // readers.
            return result;
        }
        #endregion
        
    }
}
