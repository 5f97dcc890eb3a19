using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Diagnostics;
using System.Security.Permissions;
using System.Web.UI.WebControls;

using FarPoint.Web.Spread.Model;
using FarPoint.Excel;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread
{
    public partial class SheetView : ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation
    {

        #region Open Excel file

        /// <summary>
        /// Reads the sheet at a zero-based index with no open flags. InitModels and InitStyle run
        /// before the workbook is read, so they have already run when the index check below throws.
        /// Success is reported as true; every failure surfaces as an exception, never as false.
        /// </summary>
        public bool OpenExcel(Stream stream, int excelSheetIndex) 
        {
            ArrayList workbookSheetNames = null;
            InitModels();
            InitStyle();

            Excel excel = new Excel(this);
            workbookSheetNames = excel.GetSheetNames(stream);
            // index + 1 > Count rejects any index at or past the end: with 3 sheets, index 2 gives
            // 3 > 3, false, and opens; index 3 gives 4 > 3 and throws. A negative index passes
            // this test and goes on to excel.Open.
            if (workbookSheetNames == null || workbookSheetNames.Count == 0 || excelSheetIndex + 1 > workbookSheetNames.Count)
            {
                String message = "The specified Excel sheet index of " + excelSheetIndex.ToString() + " is not between 0 and " + (workbookSheetNames.Count - 1).ToString();
                // The CannotFoundSpecifiedSheet code lets callers tell a bad index apart from
                // other read errors carried by ExcelException.
                ExcelException ex = new ExcelException(message, ExcelExceptionCode.CannotFoundSpecifiedSheet);
                throw ex;
            }
            // Same call as the flags overload below, with ExcelOpenFlags.NoFlagsSet fixed.
            excel.Open(stream, -1, excelSheetIndex, ExcelOpenFlags.NoFlagsSet);
            return true;
        }

        /// <summary>
        /// Finds the sheet by name and forwards to the stream-and-index overload. An empty workbook
        /// or a name that matches nothing returns false instead of throwing, and since this method
        /// does not call InitModels itself, the sheet is left as it was in those cases.
        /// </summary>
        public bool OpenExcel(Stream stream, String sheetName, ExcelOpenFlags excelOpenFlags) 
        {
            ArrayList workbookSheetNames = null;
            Excel excel = new Excel(this);
            int sheetCount = 0;

            workbookSheetNames = excel.GetSheetNames(stream);
            if (workbookSheetNames == null || workbookSheetNames.Count == 0)
            {
                return false;
            }
            
            sheetCount = workbookSheetNames.Count;
            
            for (int i = 0; i < sheetCount; i++)
            {
                // string.Equals is an exact, case-sensitive comparison, so "Sheet1" does not match
                // "sheet1"; the first sheet with an equal name wins when names repeat.
                if (sheetName.Equals(workbookSheetNames[i]))
                {
                    // The found position i is passed on, so the index overload repeats the
                    // sheet-name read and the range check before opening.
                    return OpenExcel(stream, i, excelOpenFlags);
                }
                
            }
            return false;
        }

        /// <summary>
        /// Same flow as the first stream overload, but the caller's flags are handed to excel.Open
        /// unchanged.
        /// </summary>
        public bool OpenExcel(Stream stream, int excelSheetIndex, ExcelOpenFlags excelOpenFlags) 
        {
            ArrayList workbookSheetNames = null;
            InitModels();
            InitStyle();
            
            Excel excel = new Excel(this);
            workbookSheetNames = excel.GetSheetNames(stream);
            if (workbookSheetNames == null || workbookSheetNames.Count == 0 || excelSheetIndex + 1 > workbookSheetNames.Count)
            {
                String message = "The specified Excel sheet index of " + excelSheetIndex.ToString() + " is not between 0 and " + (workbookSheetNames.Count - 1).ToString();
                ExcelException ex = new ExcelException(message, ExcelExceptionCode.CannotFoundSpecifiedSheet);
                throw ex;
            }
            excel.Open(stream, -1, excelSheetIndex, excelOpenFlags);
            return true;
        }


        /// <summary>
        /// File-path twin of the stream name lookup: it returns false when the workbook has no
        /// sheets or no sheet has this exact name, and otherwise forwards the matching index.
        /// </summary>
        public bool OpenExcel(String fileName, String sheetName, ExcelOpenFlags excelOpenFlags) 
        {
            ArrayList workbookSheetNames = null;
            Excel excel = new Excel(this);
            int sheetCount = 0;

            workbookSheetNames = excel.GetSheetNames(fileName);
            if (workbookSheetNames == null || workbookSheetNames.Count == 0)
            {
                return false;
            }
            
            sheetCount = workbookSheetNames.Count;
            
            for (int i = 0; i < sheetCount; i++)
            {
                if (sheetName.Equals(workbookSheetNames[i]))
                {
                    return OpenExcel(fileName, i, excelOpenFlags);
                }
                
            }
            return false;
        }

        /// <summary>
        /// Opening and at once closing a FileStream checks that the file exists and can be read
        /// before anything in the sheet is reset, so a missing or locked file throws while the
        /// current models and styles stay untouched.
        /// </summary>
        public bool OpenExcel(String fileName, int excelSheetIndex, ExcelOpenFlags excelOpenFlags) 
        {
            ArrayList workbookSheetNames = null;
            FileStream fs = null;

            try
            {
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                fs.Close();
            }
            catch 
            {
                // A bare throw rethrows the original exception with its stack trace, so callers
                // see the FileStream error itself.
                throw;
            }
            finally
            {
                // The finally block closes the stream on every path, including when the
                // constructor succeeded but a later step threw; closing an already closed
                // FileStream has no further effect.
                if (fs != null)
                {
                    fs.Close();
                }
            }
        
            // Models and styles are reset only after the file probe has passed, and before the
            // sheet names are read.
            InitModels();
            InitStyle();
        
            Excel excel = new Excel(this);
            workbookSheetNames = excel.GetSheetNames(fileName);
            // Same bounds rule as the stream overloads: with 2 sheets, index 1 opens and index 2
            // throws.
            if (workbookSheetNames == null || workbookSheetNames.Count == 0 || excelSheetIndex + 1 > workbookSheetNames.Count)
            {
                String message = "The specified Excel sheet index of " + excelSheetIndex.ToString() + " is not between 0 and " + (workbookSheetNames.Count - 1).ToString();
                ExcelException ex = new ExcelException(message, ExcelExceptionCode.CannotFoundSpecifiedSheet);
                throw ex;
            }
            excel.Open(fileName, -1, excelSheetIndex, excelOpenFlags);
            return true;
        }

        #endregion 

        /// <summary>
        /// Displays such as lists and designers that call ToString show the sheet by its SheetName.
        /// </summary>
        public override string ToString() {
            return SheetName;
        }

        /// <summary>
        /// Each Changed handler copies the edited default style back into its style model at row
        /// and column -1, the same slot the Init methods read and write, so an edit to
        /// rowHeaderDefault reaches rowHeaderStyleModel.
        /// </summary>
        private void rowHeaderDefault_Changed(object sender, EventArgs e) {
            rowHeaderStyleModel.SetDirectInfo(-1, -1, rowHeaderDefault);
        }

        /// <summary>
        /// Keeps columnHeaderStyleModel in step with edits to columnHeaderDefault.
        /// </summary>
        private void columnHeaderDefault_Changed(object sender, EventArgs e) {
            columnHeaderStyleModel.SetDirectInfo(-1, -1, columnHeaderDefault);
        }

        /// <summary>
        /// Keeps columnFooterStyleModel in step with edits to columnFooterDefault.
        /// </summary>
        private void columnFooterDefault_Changed(object sender, EventArgs e) {
            columnFooterStyleModel.SetDirectInfo(-1, -1, columnFooterDefault);
        }

        /// <summary>
        /// The data area default lives in styleModel, the model that also serves filtered-row
        /// formats and conditional formats below.
        /// </summary>
        private void dataAreaDefault_Changed(object sender, EventArgs e) {
            styleModel.SetDirectInfo(-1, -1, dataAreaDefault);
        }

        /// <summary>
        /// Keeps sheetCornerStyleModel in step with edits to sheetCornerStyle.
        /// </summary>
        private void sheetCornerStyle_Changed(object sender, EventArgs e)
        {
            sheetCornerStyleModel.SetDirectInfo(-1, -1, sheetCornerStyle);
        }

        #region Initialize Default Styles

        /// <summary>
        /// Rebuilds all five default styles, one per region; each Init call swaps its own field and
        /// handler and touches no other region.
        /// </summary>
        internal void InitDefaultStyles() {
            InitDefaultStyle();
            InitColumnHeaderDefault();
            InitRowHeaderDefault();
            InitSheetCornerStyle();
            InitColumnFooterDefault();
        }


        /// <summary>
        /// Like the other Init methods, this one unhooks the old corner style before replacing
        /// it, so a handler is not left attached to a previous style object.
        /// </summary>
        internal void InitSheetCornerStyle() {
            String styleName = null;
            NamedStyle ns = null;

            if (sheetCornerStyle != null)
            {
                sheetCornerStyle.Changed -= sheetCornerStyle_Changed;
            }

            styleName = SheetCornerStyleName;
            // A lookup runs only when a named style collection exists and a name is set; otherwise
            // ns stays null and the code falls through to building or skipping a style.
            if (namedStyles != null && styleName.Length > 0)
            {
                // we might're loading it in from deserialization, don't find
                // it on construction.
                ns = namedStyles.Find(styleName);

            }
            if (ns != null)
            {
                sheetCornerStyle = ns;
            }
            else
            {
                // During deserialization no new style is built, because the named style is
                // expected to arrive from the serialized data.
                if (!deserializing)
                {
                    if (styleName != null && styleName.Length > 0)
                    {
                        // The second constructor argument is the fixed region name used for the
                        // corner; the first is the configured style name or null when none is set.
                        sheetCornerStyle = new NamedStyle(styleName, "CornerDefault");
                    }
                    else
                    {
                        sheetCornerStyle = new NamedStyle(null, "CornerDefault");
                    }
                    // GetDirectInfo fills the fresh style from the values the model already holds
                    // at (-1, -1), and SetDirectInfo writes it back, so the field and the model
                    // start from the same values.
                    sheetCornerStyleModel.GetDirectInfo(-1, -1, sheetCornerStyle);
                    sheetCornerStyleModel.SetDirectInfo(-1, -1, sheetCornerStyle);
                }
            }
            // sheetCornerStyle can still be null here when deserializing and no named style was
            // found. The null check keeps that case from throwing.
            if (sheetCornerStyle != null)
            sheetCornerStyle.Changed += sheetCornerStyle_Changed;



            
        }
 
        /// <summary>
        /// Builds or finds the data area default. When deserializing and no named style matches,
        /// dataAreaDefault is not reassigned: a previous object keeps its place, and the handler
        /// that was just removed is attached to it again below.
        /// </summary>
        internal void InitDefaultStyle() {
            String styleName = null;
            NamedStyle ns = null;

            if (dataAreaDefault != null)
            {
                dataAreaDefault.Changed -= dataAreaDefault_Changed;
            }

            // DefaultStyleName picks which entry of namedStyles becomes the data area default.
            styleName = DefaultStyleName;
            if (namedStyles != null && styleName.Length > 0)
            {
                // we might're loading it in from deserialization, don't find
                // it on construction.
                ns = namedStyles.Find(styleName);

            }
            // A style found by name is used as it is; its values are not merged with what the
            // model already holds.
            if (ns != null)
            {
                dataAreaDefault = ns;
            }
            else
            {
                if (!deserializing)
                {
                    if (styleName != null && styleName.Length > 0)
                    {
                        dataAreaDefault = new NamedStyle(styleName, "DataAreaDefault");
                    }
                    else
                    {
                        dataAreaDefault = new NamedStyle(null, "DataAreaDefault");
                    }
                    // Seeds the new style from styleModel's values at (-1, -1), then stores it
                    // back into the same slot.
                    styleModel.GetDirectInfo(-1, -1, dataAreaDefault);
                    styleModel.SetDirectInfo(-1, -1, dataAreaDefault);
                }
            }
            // The null check covers the deserializing case in which no object was ever assigned.
            if (dataAreaDefault!=null)
            dataAreaDefault.Changed += dataAreaDefault_Changed;
        }

        /// <summary>
        /// Same pattern for the column footer, keyed by ColumnFooter.DefaultStyleName and backed by
        /// columnFooterStyleModel.
        /// </summary>
        internal void InitColumnFooterDefault() {
            String styleName = null;
            NamedStyle ns = null;
            
            if (columnFooterDefault != null)
            {
                columnFooterDefault.Changed -= columnFooterDefault_Changed;
            }

            styleName = ColumnFooter.DefaultStyleName;
            if (namedStyles != null && styleName.Length > 0)
            {
                // we might're loading it in from deserialization, don't find
                // it on construction.
                ns = namedStyles.Find(styleName);

            }
            if (ns != null)
            {
                columnFooterDefault = ns;
            }
            else
            {
                if (!deserializing)
                {
                    if (styleName != null && styleName.Length > 0)
                    {
                        columnFooterDefault = new NamedStyle(styleName, "ColumnFooterDefault");
                    }
                    else
                    {
                        columnFooterDefault = new NamedStyle(null, "ColumnFooterDefault");
                    }
                    columnFooterStyleModel.GetDirectInfo(-1, -1, columnFooterDefault);
                    columnFooterStyleModel.SetDirectInfo(-1, -1, columnFooterDefault);
                }
            }
            if (columnFooterDefault != null)
            {
                columnFooterDefault.Changed += columnFooterDefault_Changed;
            }
        }

        /// <summary>
        /// Same pattern for the column header, keyed by ColumnHeader.DefaultStyleName and backed by
        /// columnHeaderStyleModel.
        /// </summary>
        internal void InitColumnHeaderDefault() {
            String styleName = null;
            NamedStyle ns = null;
            
            if (columnHeaderDefault != null)
            {
                columnHeaderDefault.Changed -= columnHeaderDefault_Changed;
            }

            styleName = ColumnHeader.DefaultStyleName;
            if (namedStyles != null && styleName.Length > 0)
            {
                // we might're loading it in from deserialization, don't find
                // it on construction.
                ns = namedStyles.Find(styleName);

            }
            if (ns != null)
            {
                columnHeaderDefault = ns;
            }
            else
            {
                if (!deserializing)
                {
                    if (styleName != null && styleName.Length > 0)
                    {
                        columnHeaderDefault = new NamedStyle(styleName, "ColumnHeaderDefault");
                    }
                    else
                    {
                        columnHeaderDefault = new NamedStyle(null, "ColumnHeaderDefault");
                    }
                    columnHeaderStyleModel.GetDirectInfo(-1, -1, columnHeaderDefault);
                    columnHeaderStyleModel.SetDirectInfo(-1, -1, columnHeaderDefault);
                }
            }
            if (columnHeaderDefault != null)
            {
                columnHeaderDefault.Changed += columnHeaderDefault_Changed;
            }
        }

        /// <summary>
        /// Same pattern for the row header, keyed by RowHeader.DefaultStyleName and backed by
        /// rowHeaderStyleModel.
        /// </summary>
        internal void InitRowHeaderDefault() {
            String styleName = null;
            NamedStyle ns = null;
            
            if (rowHeaderDefault != null)
            {
                rowHeaderDefault.Changed -= rowHeaderDefault_Changed;
            }

            styleName = RowHeader.DefaultStyleName;
            if (namedStyles != null && styleName.Length > 0)
            {
                // we might're loading it in from deserialization, don't find
                // it on construction.
                ns = namedStyles.Find(styleName);

            }
            if (ns != null)
            {
                rowHeaderDefault = ns;
            }
            else
            {
                if (!deserializing)
                {
                    if (styleName != null && styleName.Length > 0)
                    {
                        rowHeaderDefault = new NamedStyle(styleName, "RowHeaderDefault");
                    }
                    else
                    {
                        rowHeaderDefault = new NamedStyle(null, "RowHeaderDefault");
                    }
                    rowHeaderStyleModel.GetDirectInfo(-1, -1, rowHeaderDefault);
                    rowHeaderStyleModel.SetDirectInfo(-1, -1, rowHeaderDefault);
                }
            }
            if (rowHeaderDefault != null)
            {
                rowHeaderDefault.Changed += rowHeaderDefault_Changed;
            }
        }
        #endregion

        #region Row Filtering

        /// <summary>
        /// Hidden from designer serialization and the property grid; assigning goes through
        /// SetRowFilter, so an old filter's combos and row formats are cleared before the new
        /// filter is attached.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IRowFilter RowFilter
        {
            get
            {
                return rowFilter;
            }
            set
            {
                SetRowFilter(value);
            }
        }

        /// <summary>
        /// Row of the column header that holds the filter combo boxes. Indexes are clamped to 0
        /// before use, so -1 and 0 both mean the first header row.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int ColumnHeaderAutoFilterIndex
        {
            get
            {
                return columnHeaderAutoFilterIndex;
            }
            set
            {
                // With a filter attached, moving the index moves the combos: for example, going
                // from 0 to 2 removes the combo from each filtered column in header row 0, stores
                // 2, then adds the combos again in row 2.
                if (RowFilter != null)
                {
                    int[] columns = rowFilter.GetFilteredColumnIndexes();
                    int oldFilterIndex = Math.Max(columnHeaderAutoFilterIndex, 0);
                    int newFilterIndex = Math.Max(value, 0);

                    if (rowFilter.ShowFilterIndicator && oldFilterIndex != newFilterIndex)
                    {
                        IRowFilterComboSupport filterCombos = null;

                        if (rowFilter is IRowFilterComboSupport)
                        {
                            filterCombos = (IRowFilterComboSupport)rowFilter;

                            for (int i = 0; i < columns.Length; i++)
                            {
                                // Removal runs while the old index is still stored, so any code
                                // reading ColumnHeaderAutoFilterIndex during removal sees the old
                                // row.
                                filterCombos.RemoveRowFilterCombo(columns[i]);
                            }
                        }
                        
                        // Stored between removal and adding, so code reading the index while the
                        // combos are added sees the new row.
                        columnHeaderAutoFilterIndex = value;
                        
                        for (int i = 0; filterCombos != null && i < columns.Length; i++)
                        {
                            // filterCombos is null when the filter does not implement
                            // IRowFilterComboSupport, and then no combos are added.
                            filterCombos.AddRowFilterCombo(columns[i]);
                        }
                    }
                }
                else
                {
                    // With no filter there are no combos to move, so the value is simply stored
                    // for a filter attached later.
                    columnHeaderAutoFilterIndex = value;
                }
            }
        }

        /// <summary>
        /// Only records that the model column is filtered and by which text; no rows are filtered
        /// until InvalidateRowFilter runs. Does nothing when no filter is attached.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetFilteredColumn(int modelColumn, string filterBy)
        {
            if (rowFilter == null)
            {
                return;
            }

            rowFilter.SetIsFiltered(modelColumn, true);
            rowFilter.SetColumnFilterBy(modelColumn, filterBy);
        }

        /// <summary>
        /// Hands the reset of one model column to the filter; the call is ignored when no filter is
        /// attached.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetFilteredColumn(int modelColumn)
        {
            if (rowFilter == null)
            {
                return;
            }

            rowFilter.ResetFilter(modelColumn);
        }

        /// <summary>
        /// Recomputes filtering. With clear set, old filtered-row formats and the filter's row
        /// lists are dropped first, then FilterRows reruns for each filtered column and each row is
        /// styled by whether it is in the intersection of the filtered-in rows.
        /// </summary>
        public void InvalidateRowFilter(bool clear, bool forceInvalidate)
        {
            if (rowFilter == null)
            {
                return;
            }

            if (clear)
            {
                // Filtered-row formats exist only when a StyleRowFilter works over a style model
                // with IFilteredRowSupport, so only then are they cleared.
                if (rowFilter is StyleRowFilter && styleModel is IFilteredRowSupport)
                {
                    IFilteredRowSupport icm = (IFilteredRowSupport)styleModel;
                    icm.ClearFilterRowFormats();
                }
                rowFilter.ClearFilteredRows();
            }
           
            // The filter reports model columns, so each is turned into a view column before
            // FilterRows, which takes view columns.
            int[] columns = rowFilter.GetFilteredColumnIndexes();
            bool intersect = false;
            
            for (int i = 0; i < columns.Length; i++)
            {
                if (rowFilter.IsFiltered(columns[i]))
                {
                    int viewColumn = GetViewColumnFromModelColumn(columns[i]);
                    FilterRows(viewColumn, rowFilter.GetColumnFilterBy(columns[i]));
                }
            }

            // Rows are styled only when an intersection exists and at least one column is still
            // filtered; if every column was reset, the loop over rows is skipped.
            if (rowFilter.GetIntersectedFilteredInRows() != null)
            {
                for (int i = 0; i < columns.Length; i++)
                {
                    if (rowFilter.IsFiltered(columns[i]))
                    {
                        intersect = true;
                        break;
                    }
                }
            }

            if (intersect)
            {
                int[] filteredRows = rowFilter.GetIntersectedFilteredInRows();

                if (this.Rows != null)
                {
                    // Walks every view row. With 5 rows and an intersection of {1, 3}, rows 1 and
                    // 3 get InStyle while rows 0, 2 and 4 are added as filtered out and get
                    // OutStyle. An empty intersection marks every row as filtered out.
                    for (int index = 0; index < this.Rows.Count; index++)
                    {
                        StyleInfo filterStyle = null;
                        // The style is stored by model row while membership is tested by view row,
                        // so sorted or moved rows still get the right format.
                        int modelRow = GetModelRowFromViewRow(index);
                        if (filteredRows != null && filteredRows.Length > 0 && Array.IndexOf(filteredRows, index) != -1)
                        {
                            if (rowFilter is StyleRowFilter)
                            {
                                filterStyle = ((StyleRowFilter)rowFilter).InStyle;
                            }
                        }
                        else
                        {
                            rowFilter.AddFilteredOutRow(index);
                            if (rowFilter is StyleRowFilter)
                            {
                                filterStyle = ((StyleRowFilter)rowFilter).OutStyle;
                            }
                        }
                        // For other filter types only the filtered-out list is updated and no
                        // format is written.
                        if ((rowFilter is StyleRowFilter) && styleModel is IFilteredRowSupport)
                        {
                            IFilteredRowSupport ism = (IFilteredRowSupport)styleModel;
                            ism.SetFilteredRowFormat(modelRow, filterStyle);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs one column's filter and stores the rows that pass. When ListBehavior has
        /// DefaultFilter, Blank or NonBlank, Filters[0] is taken as the DefaultFilterItem and the
        /// search for custom items starts at 1. Returns false when there is no filter or the
        /// default filter returns null.
        /// </summary>
        private bool FilterRows(int viewColumn, string filterBy)
        {
            if (rowFilter == null)
            {
                return false;
            }

            int modelColumn = GetModelColumnFromViewColumn(viewColumn);
            FilterColumnDefinition filterColumn = rowFilter.GetFilterColumnDefinition(modelColumn);
            int[] rows = null;
            IFilterItem fi = null;
            DefaultFilterItem dfi = null;
            bool foundFilterMatch = true;
            int start = 1;
            
            if ((filterColumn.ListBehavior & FilterListBehavior.DefaultFilter) == FilterListBehavior.DefaultFilter ||
                (filterColumn.ListBehavior & FilterListBehavior.Blank) == FilterListBehavior.Blank
                || (filterColumn.ListBehavior & FilterListBehavior.NonBlank) == FilterListBehavior.NonBlank)
            {
                dfi = (DefaultFilterItem)filterColumn.Filters[0];
                start = 1;
            }
            else
            {
                start = 0;
            }

            // Falling back to the default filter is allowed only when DefaultFilter is set; Blank
            // or NonBlank alone do not enable it.
            if ((filterColumn.ListBehavior & FilterListBehavior.DefaultFilter) != FilterListBehavior.DefaultFilter)
            {
                foundFilterMatch = false;
            }
            // The first item whose DisplayName equals filterBy wins and is run on the view column
            // at once.
            while (start < filterColumn.Filters.Count)
            {
                if (filterColumn.Filters[start].DisplayName.Equals(filterBy))
                {
                    fi = filterColumn.Filters[start];
                    rows = fi.Filter(viewColumn);
                    break;
                }
                start++;
            }

            // The blanks and non-blanks strings are tested after the search, so they replace any
            // rows produced by a custom item that has the same display name.
            if (filterBy.Equals(rowFilter.BlanksString))
            {
                rows = dfi.BlanksFilterItem(viewColumn);
            }
            else if (filterBy.Equals(rowFilter.NonBlanksString))
            {
                rows = dfi.NonBlanksFilterItem(viewColumn);
            }
            else if (fi != null)
            {
                rowFilter.SetIsFiltered(modelColumn, true);
                rowFilter.SetColumnFilterBy(modelColumn, filterBy);
            }
            else if (foundFilterMatch)
            {
                ((DefaultFilterItem)filterColumn.Filters[0]).FilterByString = filterBy;
                rows = dfi.Filter(modelColumn);
                if (rows == null)
                {
                    return false;
                }
            }
            
            // rows can still be null here when nothing matched and DefaultFilter is not set; that
            // null is stored for the column and true is returned.
            rowFilter.SetFilteredInRowList(modelColumn, rows);
            return true;
        }

        /// <summary>
        /// Adds one cell's text to the drop-down list. Empty or null text is skipped. With
        /// SortNoSort the text is appended only if it is absent, and no counts are kept; otherwise
        /// the list is kept in String.Compare order, which is culture-sensitive.
        /// </summary>
        private void AddFilterListItem(int viewRow, int modelColumn, ArrayList list, ArrayList occurrenceCountList, FilterListBehavior filterSort)
        {
            string text;
            bool foundInsert = false;
            bool foundText = false;

            text = GetText(viewRow, GetViewColumnFromModelColumn(modelColumn));

            if (text == null || text.Length == 0)
            {
                return;
            }
            if ((filterSort & FilterListBehavior.SortNoSort) == FilterListBehavior.SortNoSort)
            {
                if (list.IndexOf(text) == -1)
                {
                    list.Add(text);
                }
                return;
            }
            // This search assumes list is already sorted, which holds because only this method
            // fills it before the reorder in GetDropDownFilterItems. Given ["apple", "pear"] and
            // text "banana", "apple" compares greater than 0 and "pear" less than 0, so "banana"
            // goes in at 1.
            for (int i = 0; i < list.Count; i++)
            {
                int compareValue = String.Compare(text, (String)list[i]);
                if (compareValue < 0)
                {
                    list.Insert(i, text);
                    foundInsert = true;
                    if (occurrenceCountList == null)
                    {
                        break;
                    }
                    // occurrenceCountList runs parallel to list, so a new text gets count 1 at the
                    // same position.
                    occurrenceCountList.Insert(i, 1);
                    break;
                }
                else if (compareValue == 0)
                {
                    foundText = true;
                    if (occurrenceCountList == null)
                    {
                        break;
                    }
                    // A repeat of an existing text adds nothing to list but raises its count; for
                    // alphabetical sorting the count list is null and a repeat is simply dropped.
                    occurrenceCountList[i] = (int)occurrenceCountList[i] + 1;
                    break;
                }
            }

            // Text greater than every entry, or an empty list, reaches here and is appended at the
            // end with count 1.
            if (!foundInsert && !foundText && text != null && text.Length > 0)
            {
                list.Add(text);
                if (occurrenceCountList != null)
                {
                    occurrenceCountList.Add(1);
                }
            }
        }

        /// <summary>
        /// Builds the filter drop-down for a view column: "All" first, then cell texts when
        /// DefaultFilter is set, with custom items and the blanks and non-blanks entries placed as
        /// the flags allow. Returns null when no filter is attached or the column has no filter
        /// definition.
        /// </summary>
        public ArrayList GetDropDownFilterItems(int viewColumn)
        {
            if (rowFilter == null)
            {
                return null;
            }

            int modelColumn = GetModelColumnFromViewColumn(viewColumn);
            // When this returns an array, only those rows are scanned; when it returns null, every
            // row from 0 to RowCount - 1 is scanned.
            int[] rows = rowFilter.GetIntersectedFilteredInRows(modelColumn);
            int rowCount = RowCount;
            ArrayList list = new ArrayList();
            ArrayList occurrenceCountList = null;
            FilterColumnDefinition column = rowFilter.GetFilterColumnDefinition(modelColumn);
            FilterListBehavior filterSort = FilterListBehavior.SortAlphabetically;

            if (column == null)
            {
                return null;
            }
            // Flag precedence is SortByMostOccurrences, then SortByLeastOccurrences, then
            // SortNoSort, with alphabetical order as the default; counts are tracked only for the
            // two occurrence sorts.
            if ((column.ListBehavior & FilterListBehavior.SortByMostOccurrences) == FilterListBehavior.SortByMostOccurrences)
            {
                filterSort = FilterListBehavior.SortByMostOccurrences;
                occurrenceCountList = new ArrayList();
            }
            else if ((column.ListBehavior & FilterListBehavior.SortByLeastOccurrences) == FilterListBehavior.SortByLeastOccurrences)
            {
                filterSort = FilterListBehavior.SortByLeastOccurrences;
                occurrenceCountList = new ArrayList();
            }
            else if ((column.ListBehavior & FilterListBehavior.SortNoSort) == FilterListBehavior.SortNoSort)
            {
                filterSort = FilterListBehavior.SortNoSort;
            }
            if ((column.ListBehavior & FilterListBehavior.DefaultFilter) == FilterListBehavior.DefaultFilter)
            {
                if (rows != null)
                {
                    rowCount = rows.Length;
                }
                for (int i = 0; i < rowCount; i++)
                {
                    int index = i;
                    if (rows != null)
                    {
                        index = rows[i];
                    }

                    // Cell texts are gathered only when the column uses the default filter;
                    // otherwise the list holds only custom items and the fixed entries.
                    AddFilterListItem(index, modelColumn, list, occurrenceCountList, filterSort);
                }

                // A stable insertion pass over the alphabetical list. For Most with [a, b, c] and
                // counts [1, 3, 2], b moves to the front, giving [b, a, c], and then c moves in
                // front of a, giving [b, c, a]. Ties keep alphabetical order because only strictly
                // smaller or larger counts are passed over.
                for (int i = 1; i < list.Count; i++)
                {
                    bool inserted = false;
                    int position = i - 1;
                    if (filterSort == FilterListBehavior.SortByMostOccurrences)
                    {
                        for (; position >= 0 && (int)occurrenceCountList[position] < (int)occurrenceCountList[i]; position--)
                        {
                            inserted = true;
                        }
                    }
                    else if (filterSort == FilterListBehavior.SortByLeastOccurrences)
                    {
                        for (; position >= 0 && (int)occurrenceCountList[position] > (int)occurrenceCountList[i]; position--)
                        {
                            inserted = true;
                        }
                    }
                    // inserted stays false for the alphabetical and no-sort cases, so the null
                    // count list is never read then.
                    if (inserted)
                    {
                        int num = (int)occurrenceCountList[i];
                        Object item = list[i];
                        occurrenceCountList.RemoveAt(i);
                        list.RemoveAt(i);
                        // The inner loop stops one slot left of the target, so position is moved
                        // one step right before inserting.
                        position++;

                        occurrenceCountList.Insert(position, num);
                        list.Insert(position, item);
                    }
                }
                if (occurrenceCountList != null)
                {
                    occurrenceCountList.Clear();
                }
            }
                
            for (int i = 0; i < column.Filters.Count; i++)
            {
                // The exact type test skips the default item, which has already given the cell
                // texts; any other item is shown only when it says it applies to these rows.
                if (column.Filters[i].GetType() != typeof(DefaultFilterItem) &&
                    column.Filters[i].ShowInDropDown(viewColumn, rows))
                {
                    // Items marked DisplayAtTopOfList are inserted at 0, so several of them end up
                    // in reverse order of Filters, all below the "All" entry added next.
                    if (((BaseFilterItem)column.Filters[i]).DisplayAtTopOfList)
                    {
                        list.Insert(0, column.Filters[i].DisplayName);
                    }
                    else
                    {
                        list.Add(column.Filters[i].DisplayName);
                    }
                }
            }

            // AllString is inserted last at position 0, so it is always the first entry.
            list.Insert(0, rowFilter.AllString);
            // The blanks and non-blanks entries are added only when their flag is set and a
            // scanned row actually has such a cell.
            if ((column.ListBehavior & FilterListBehavior.Blank) == FilterListBehavior.Blank && HasBlanks(modelColumn))
            {
                list.Add(rowFilter.BlanksString);
            }
            if ((column.ListBehavior & FilterListBehavior.NonBlank) == FilterListBehavior.NonBlank && HasNonBlanks(modelColumn))
            {
                list.Add(rowFilter.NonBlanksString);
            }

            if (list.Count == 0)
            {
                return null;
            }

            return list;
        }

        /// <summary>
        /// Scans the same rows as the drop-down list and returns true at the first empty or null
        /// cell text in the column.
        /// </summary>
        private bool HasBlanks(int column)
        {
            if (rowFilter == null)
            {
                return false;
            }

            int[] rows = rowFilter.GetIntersectedFilteredInRows(column);
            int rowCount = this.Rows.Count;
            if (rows != null)
            {
                rowCount = rows.Length;
            }
            for (int i = 0; i < rowCount; i++)
            {
                int index = i;
                if (rows != null)
                {
                    index = rows[i];
                }
                string text = GetText(index, GetViewColumnFromModelColumn(column));
                if (text == null || text.Length == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirror of HasBlanks: returns true at the first non-empty cell text in the scanned rows.
        /// </summary>
        private bool HasNonBlanks(int column)
        {
            if (rowFilter == null)
            {
                return false;
            }

            int[] rows = rowFilter.GetIntersectedFilteredInRows(column);
            int rowCount = this.Rows.Count;
            if (rows != null)
            {
                rowCount = rows.Length;
            }
            for (int i = 0; i < rowCount; i++)
            {
                int index = i;
                if (rows != null)
                {
                    index = rows[i];
                }
                string text = GetText(index, GetViewColumnFromModelColumn(column));
                if (text != null && text.Length > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The parameter shadows the field, so this.rowFilter is the old filter until the
        /// assignment. Any old filter is cleared first; a null argument leaves the sheet with no
        /// filter.
        /// </summary>
        private void SetRowFilter(IRowFilter rowFilter)
        {
            int[] columns = null;
            if (this.rowFilter != null)
            {
                ClearRowFilter();
            }
            this.rowFilter = rowFilter;
            if (rowFilter == null)
            {
                return;
            }
            // Gives the filter a back-reference to this sheet before the column resets, which run
            // through the filter.
            rowFilter.SheetView = this;
            // Every defined column starts unfiltered, whatever state the filter object carried in.
            foreach (FilterColumnDefinition column in rowFilter.ColumnDefinitions)
            {
                ResetFilteredColumn(column.ColumnIndex);
            }
            columns = rowFilter.GetFilteredColumnIndexes();
            for (int i = 0; i < columns.Length; i++)
            {
                // Only DefaultRowFilter instances get header combos added here, one for each
                // column the filter reports.
                if (rowFilter is DefaultRowFilter)
                {
                    DefaultRowFilter drf = (DefaultRowFilter)rowFilter;
                    drf.AddRowFilterCombo(columns[i]);
                }
            }
        }

        /// <summary>
        /// Detaches the filter: removes header combos when the filter supports them and clears
        /// filtered-row formats, then drops the reference. The filter's own row lists are not
        /// cleared here.
        /// </summary>
        public void ClearRowFilter()
        {
            if (RowFilter == null)
            {
                return;
            }

            int[] columns = rowFilter.GetFilteredColumnIndexes();

            for (int i = 0; i < columns.Length; i++)
            {
                if (rowFilter is IRowFilterComboSupport)
                {
                    ((IRowFilterComboSupport)rowFilter).RemoveRowFilterCombo(columns[i]);
                }
            }

            if (rowFilter is StyleRowFilter && styleModel is IFilteredRowSupport)
            {
                IFilteredRowSupport icm = (IFilteredRowSupport)styleModel;
                icm.ClearFilterRowFormats();
            }
            rowFilter = null;
        }

        /// <summary>
        /// True when the filter defines a column for the model column under this view column; -1
        /// from the lookup means the column has no definition.
        /// </summary>
        public bool GetColumnAllowFilter(int column)
        {
            if (rowFilter != null && rowFilter.GetColumnFilterIndexFromColumnIndex(GetModelColumnFromViewColumn(column)) != -1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Applies a choice from a column's filter drop-down. A null string or no filter is
        /// ignored. A string that is not in the current drop-down list resets the column and stops
        /// there.
        /// </summary>
        public void AutoFilterColumn(int viewColumn, string filterString)
        {
            if (rowFilter == null || filterString == null)
            {
                return;
            }

            int modelColumn = GetModelColumnFromViewColumn(viewColumn);
            ArrayList arr = GetDropDownFilterItems(viewColumn);

            if (arr == null || !arr.Contains(filterString))
            {
                ResetFilteredColumn(modelColumn);
                return;
            }

            if (viewColumn >= 0 && viewColumn < ColumnCount)
            {
                // The cached intersection is dropped first, so the lists and filtering below are
                // built from current state.
                rowFilter.ResetCachedIntersectedFilteredInRowIndexes();
                // Choosing "All" only resets this column; InvalidateRowFilter is not called on
                // this path.
                if (filterString.Equals(rowFilter.AllString))
                {
                    ResetFilteredColumn(modelColumn);
                }
                else
                {
                    SetFilteredColumn(modelColumn, filterString);
                    // clear is true so rows and formats from earlier filtering are dropped before
                    // every filtered column is applied again.
                    InvalidateRowFilter(true, false);
                }

                int[] filteredColumns = rowFilter.GetFilteredColumnIndexes();
                // Same clamping as ColumnHeaderAutoFilterIndex: a stored -1 addresses header row
                // 0.
                int filterRowModelIndex = Math.Max(ColumnHeaderAutoFilterIndex, 0);
                int filteredColumnIndex = Array.IndexOf(filteredColumns, modelColumn);

                if (filteredColumnIndex != -1)
                {
                    ComboBoxCellType combo = null;
                    viewColumn = GetViewColumnFromModelColumn(filteredColumns[filteredColumnIndex]);
                    // The combo is updated only when the header really has the filter row.
                    if (columnHeader.RowCount > filterRowModelIndex)
                    {
                        combo = (ComboBoxCellType)this.ColumnHeader.Cells[filterRowModelIndex, viewColumn].CellType;
                    }
                    if (combo != null)
                    {
                        // The list is rebuilt after filtering because the available values can
                        // change once other rows are hidden; Values and Items get the same array,
                        // and the cell then shows the chosen string.
                        combo.Values = combo.Items = (string[])GetDropDownFilterItems(viewColumn).ToArray(typeof(string));
                        this.ColumnHeader.Cells[filterRowModelIndex, viewColumn].Value = filterString;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the filter on one view column; it does not rerun InvalidateRowFilter.
        /// </summary>
        public void AutoFilterReset(int viewColumn)
        {
            if (rowFilter == null)
            {
                return;
            }

            ResetFilteredColumn(GetModelColumnFromViewColumn(viewColumn));
        }

        /// <summary>
        /// Follows the ShouldSerialize naming pattern of System.ComponentModel: the filter is
        /// persisted only when it is attached and has at least one filtered column.
        /// </summary>
        private bool ShouldSerializeRowFilter()
        {
            if (rowFilter == null)
            {
                return false;
            }
            if (rowFilter.GetFilteredColumnIndexes().Length > 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Conditional Formatting

        /// <summary>
        /// Single-cell conditional format with one value. The view row and column are turned into
        /// model coordinates first; false is returned when the style model lacks
        /// IConditionalFormatSupport.
        /// </summary>
        public bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, string value)
        {
            if (StyleModel is IConditionalFormatSupport)
            {
                int mColumn=GetModelColumnFromViewColumn(column);
                int mRow=GetModelRowFromViewRow(row); 
                return ((IConditionalFormatSupport)styleModel).SetConditionalFormat(mRow, mColumn, style, op, value);
            }
            return false;
        }

        /// <summary>
        /// Two-value form, such as a between test, with the bounds given as strings.
        /// </summary>
        public bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, string firstCondition, string lastCondition)
        {
            if (StyleModel is IConditionalFormatSupport)
            {
                int mColumn=GetModelColumnFromViewColumn(column);
                int mRow=GetModelRowFromViewRow(row); 
                return ((IConditionalFormatSupport)styleModel).SetConditionalFormat(mRow, mColumn, style, op, firstCondition, lastCondition);
            }
            return false;
        }

        /// <summary>
        /// Two-value form with Expression bounds in place of strings.
        /// </summary>
        public bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, Expression firstCondition, Expression lastCondition)
        {
            if (StyleModel is IConditionalFormatSupport)
            {
                int mColumn = GetModelColumnFromViewColumn(column);
                int mRow = GetModelRowFromViewRow(row);
                return ((IConditionalFormatSupport)styleModel).SetConditionalFormat(mRow, mColumn, style, op, firstCondition, lastCondition);
            }
            return false;
        }

        /// <summary>
        /// Single-Expression form; null is passed as the second bound.
        /// </summary>
        public bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, Expression condition)
        {
            if (StyleModel is IConditionalFormatSupport)
            {
                int mColumn = GetModelColumnFromViewColumn(column);
                int mRow = GetModelRowFromViewRow(row);
                return ((IConditionalFormatSupport)styleModel).SetConditionalFormat(mRow, mColumn, style, op, condition, null);
            }
            return false;
        }

        /// <summary>
        /// Returns the formats stored for one cell, or null when the style model has no conditional
        /// format support.
        /// </summary>
        public ConditionalFormat[] GetConditionalFormats(int row, int column)
        {
            if (StyleModel is IConditionalFormatSupport)
            {
                int mColumn=GetModelColumnFromViewColumn(column);
                int mRow=GetModelRowFromViewRow(row); 
                return ((IConditionalFormatSupport)styleModel).GetConditionalFormats(mRow, mColumn);
            }
            return null;
        }

        /// <summary>
        /// Search form: row and column go in as view coordinates, the model searches in model
        /// coordinates, and the ref values come back as view coordinates of the cell that was
        /// found.
        /// </summary>
        public ConditionalFormat[] GetConditionalFormats(ref int row, ref int column, bool findNext)
        {
            if (StyleModel is IConditionalFormatSupport)
            {
                int mc = GetModelColumnFromViewColumn(column);
                int mr = GetModelRowFromViewRow(row);
                IConditionalFormatSupport icm = (IConditionalFormatSupport)styleModel;
                                 
                ConditionalFormat[] arr=null;
                // When row is -1, GetCellConditionalFormats runs first with the same refs, so it
                // can move mr and mc before GetConditionalFormats is called.
                if (row == -1)
                {
                    arr = icm.GetCellConditionalFormats(ref mr, ref mc, findNext);                    
                }

                arr = icm.GetConditionalFormats(ref mr, ref mc, findNext);

                row = GetViewRowFromModelRow(mr);
                column = GetViewColumnFromModelColumn(mc);
                return arr;
            }

            return null;
        }

        /// <summary>
        /// Removes the formats of one cell, addressed in view coordinates; nothing happens when the
        /// model lacks support.
        /// </summary>
        public void ClearConditionalFormats(int row, int column)
        {
            if (StyleModel is IConditionalFormatSupport)
            {
                int mColumn=GetModelColumnFromViewColumn(column);
                int mRow=GetModelRowFromViewRow(row); 
                ((IConditionalFormatSupport)styleModel).ClearConditionalFormats(mRow, mColumn);
            }
        }

        /// <summary>
        /// Value-free form: only IsEmpty, IsFalse and IsTrue are accepted, and any other operator
        /// returns false without touching the model.
        /// </summary>
        public bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op)
        {
            if (op != ComparisonOperator.IsEmpty && op != ComparisonOperator.IsFalse && op != ComparisonOperator.IsTrue)
                return false;

            if (StyleModel is IConditionalFormatSupport)
            {
                int mColumn=GetModelColumnFromViewColumn(column);
                int mRow=GetModelRowFromViewRow(row); 
                // Casting null to string selects the string overload of SetConditionalFormat on
                // the model.
                return ((IConditionalFormatSupport)styleModel).SetConditionalFormat(mRow, mColumn, style, op, (string)null);
            }
            return false;
        }

        #endregion

        #region Conditional Formatting for ranges

        /// <summary>
        /// Adds the supplied conditional format to the supplied range.
        /// </summary>
        /// <param name="row">Starting row for the range</param>
        /// <param name="column">Starting column for the range</param>
        /// <param name="rowCount">Row count of the range</param>
        /// <param name="columnCount">Column count of the range</param>
        /// <param name="style">Named style to apply for the conditional format</param>
        /// <param name="op">Operator to be used for the conditional format</param>
        /// <returns>Returns value indicating whether or not the supplied conditional format was successfully registered to every cell in the range </returns>
        public bool SetConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, ComparisonOperator op)
        {
            // Visits rows row to row + rowCount - 1 and columns column to column + columnCount -
            // 1; a zero or negative count visits nothing and returns true.
            bool formatRegistered=true;

            // The operator is checked once for the whole range, so a bad operator returns false
            // before any cell is touched.
            if (op != ComparisonOperator.IsEmpty && op != ComparisonOperator.IsFalse && op != ComparisonOperator.IsTrue)
                return false;

            for (int i = row; i < row + rowCount;i++)
            {
                for (int j = column; j < column + columnCount; j++)
                {
                    // &= does not short-circuit, so every cell is tried after a failure: in a 2 by
                    // 3 range with one failing cell all 6 are attempted and the result is false.
                    formatRegistered &= SetConditionalFormat(i, j, style, op);
                }
            }

            return formatRegistered;            
        }


        /// <summary>
        /// Adds the supplied conditional format to the supplied range.
        /// </summary>
        /// <param name="row">Starting row for the range</param>
        /// <param name="column">Starting column for the range</param>
        /// <param name="rowCount">Row count of the range</param>
        /// <param name="columnCount">Column count of the range</param>
        /// <param name="style">Named style to apply for the conditional format</param>
        /// <param name="op">Operator to be used for the conditional format</param>
        /// <param name="value">The conditional value to be used for the conditional format</param>
        /// <returns>Returns value indicating whether or not the supplied conditional format was successfully registered to every cell in the range </returns>
        public bool SetConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, ComparisonOperator op, string value)
        {
            // Each cell goes through the single-cell overload, which converts its own view
            // coordinates, so the range is counted in view rows and columns.
            bool formatRegistered=true;

            for (int i = row; i < row + rowCount; i++)
            {
                for (int j = column; j < column + columnCount; j++)
                {
                    formatRegistered &= SetConditionalFormat(i, j, style, op, value);
                }
            }

            return formatRegistered;

        }

        /// <summary>
        /// Adds the supplied conditional format to the supplied range.
        /// </summary>
        /// <param name="row">Starting row for the range</param>
        /// <param name="column">Starting column for the range</param>
        /// <param name="rowCount">Row count of the range</param>
        /// <param name="columnCount">Column count of the range</param>
        /// <param name="style">Named style to apply for the conditional format</param>
        /// <param name="op">Operator to be used for the conditional format</param>
        /// <param name="firstCondition">The first of two conditional values to be used for the conditional format</param>
        /// <param name="lastCondition">The second of two conditional values to be used for the conditional format</param>
        /// <returns>Returns value indicating whether or not the supplied conditional format was successfully registered to every cell in the range </returns>

        public bool SetConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, ComparisonOperator op, string firstCondition, string lastCondition)
        {

            // Same cell-by-cell pass with two string bounds; one failing cell makes the result
            // false without stopping the loop.
            bool formatRegistered=true;

            for (int i = row; i < row + rowCount; i++)
            {
                for (int j = column; j < column + columnCount; j++)
                {
                    formatRegistered&=SetConditionalFormat(i, j, style, op, firstCondition, lastCondition);
                }
            }

            return formatRegistered;

        }

        

        /// <summary>
         /// Adds the supplied conditional format to the supplied range.
        /// </summary>
        /// <param name="row">Starting row for the range</param>
        /// <param name="column">Starting column for the range</param>
        /// <param name="rowCount">Row count of the range</param>
        /// <param name="columnCount">Column count of the range</param>
        /// <param name="style">Named style to apply for the conditional format</param>
        /// <param name="op">Operator to be used for the conditional format</param>
        /// <param name="firstCondition">The first of two expressions that are used as conditional values for the conditional format</param>
        /// <param name="lastCondition">The second of two expressions that are used as conditional values for the conditional format</param>
        /// <returns>Returns value indicating whether or not the supplied conditional format was successfully registered to every cell in the range </returns>
        public bool SetConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, ComparisonOperator op, Expression firstCondition, Expression lastCondition)
        {

            // Same pass with two Expression bounds.
            bool formatRegistered=true;

            for (int i = row; i < row + rowCount; i++)
            {
                for (int j = column; j < column + columnCount; j++)
                {
                    formatRegistered&=SetConditionalFormat(i, j, style, op, firstCondition, lastCondition);
                }
            }

            return formatRegistered;
        }

        /// <summary>
        /// Adds the supplied conditional format to the supplied range.
        /// </summary>
        /// <param name="row">Starting row for the range</param>
        /// <param name="column">Starting column for the range</param>
        /// <param name="rowCount">Row count of the range</param>
        /// <param name="columnCount">Column count of the range</param>
        /// <param name="style">Named style to apply for the conditional format</param>
        /// <param name="op">Operator to be used for the conditional format</param>
        /// <param name="firstCondition">The expression that is used as the conditional value for the conditional format</param>
        /// <returns>Returns value indicating whether or not the supplied conditional format was successfully registered to every cell in the range </returns>
        public bool SetConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, ComparisonOperator op, Expression firstCondition)
        {
            // Same pass with one Expression; each cell call passes null as the second bound.
            bool formatRegistered=true;
            for (int i = row; i < row + rowCount; i++)
            {
                for (int j = column; j < column + columnCount; j++)
                {
                    formatRegistered&=SetConditionalFormat(i, j, style, op, firstCondition);
                }
            }

            return formatRegistered;
        }

        #endregion
        #region Formula Conditional Formats

        /// <summary>
        /// Formula-based format for one cell: coordinates are turned into model coordinates and the
        /// formula string is handed to the model, with false returned when conditional formats are
        /// not supported.
        /// </summary>
        public bool SetFormulaConditionalFormat(int row, int column, NamedStyle style, string formula)
        {
            if (StyleModel is IConditionalFormatSupport)
            {
                int mColumn = GetModelColumnFromViewColumn(column);
                int mRow = GetModelRowFromViewRow(row);
                return ((IConditionalFormatSupport)styleModel).SetFormulaConditionalFormat(mRow, mColumn, style, formula);
            }
            return false;
        }

        #endregion
    }
}
