/*
 * Holds a rectangular block of CellInfo snapshots along with related sheet pieces. These include
 * default and corner styles, nested CellInfoRange objects for headers, footer, sheet corner, row
 * and column settings and the filter bar, alternating row styles, conditional formatting and data
 * validation snapshots. The cells sit in a two-dimensional array sized at construction and reached
 * through the indexer. FromCellRange fills one by asking the sheet for a clipboard data object,
 * then pulling this type out of it together with row, column and table clipboard data.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    [Serializable()]
    public class CellInfoRange
    {
        #region Properties

        private StyleInfo defaultStyle;
        private StyleInfo columnFooterSheetCornerStyleInfo;

        /// <summary>
        /// Nested range of the same type rather than a plain style; the header, footer, corner and
        /// settings properties below nest the same way.
        /// </summary>
        private CellInfoRange filterBarSettings;

        private ConditionalFormatting[] conditionalFormattings;
        private int[] runtimeIDs;
        private int anchorRow;
        private int anchorColumn;
        private DataValidationSnapshot[] dataValidationInfos;

		public StyleInfo DefaultStyle
        {
            get { return defaultStyle; }
            set { defaultStyle = value; }
        }

        public StyleInfo ColumnFooterSheetCornerStyleInfo
        {
            get { return columnFooterSheetCornerStyleInfo; }
            set { columnFooterSheetCornerStyleInfo = value; }
        }

        public CellInfoRange FilterBarSettings
        {
            get { return filterBarSettings; }
            set { filterBarSettings = value; }
        }

        /// <summary>
        ///  <para>This property specifies the conditional formattings.</para>
        /// </summary>
        public ConditionalFormatting[] ConditionalFormattings
        {
            get { return conditionalFormattings; }
            set { conditionalFormattings = value; }
        }

        public int[] RuntimeIDs
        {
            get { return runtimeIDs; }
            set { runtimeIDs = value; }
        }

        internal int AnchorRow
        {
            get { return anchorRow; }
            set { anchorRow = value; }
        }

        internal int AnchorColumn
        {
            get { return anchorColumn; }
            set { anchorColumn = value; }
        }

        internal ClipboardBehavior ClipboardBehavior
        {
            get { return clipboardBehavior; }
            set { clipboardBehavior = value; }
        }

        internal DataValidationSnapshot[] DataValidationInfos
        {
            get { return dataValidationInfos; }
            set { dataValidationInfos = value; }
        }

        public string SheetName = string.Empty;

        /// <summary>
        /// Starts as Unknown until a caller sets it.
        /// </summary>
        private ClipboardBehavior clipboardBehavior = ClipboardBehavior.Unknown;

		#endregion

		public CellInfoRange(int row, int column)
        {
            // A negative count makes that array dimension 1 so creation succeeds, while RowCount
            // and ColumnCount still report the value passed in. For example, (-1, 3) builds a
            // 1-by-3 array, and RowCount returns -1.
            _data = Array.CreateInstance(typeof(CellInfo), row < 0 ? 1 : row, column < 0 ? 1 : column);
            rowCount = row;
            columnCount = column;
        }

        public CellInfo this[int row, int column]
        {
            get
            {
                // Negative indices read as null and writes to them are ignored. Indices past the
                // array bounds throw IndexOutOfRangeException from Array.GetValue and SetValue.
                if (row < 0)
                {
                    return null;
                }
                if (column < 0)
                {
                    return null;
                }
                // The as-cast gives null for an empty slot.
                return _data.GetValue(row, column) as CellInfo;
            }
            set
            {
                if (row < 0)
                {
                    return;
                }

                if (column < 0)
                {
                    return;
                }
                _data.SetValue(value, row, column);
            }
        }

        ReferenceStyle referenceStyle;
        public ReferenceStyle ReferenceStyle
        {
            get { return referenceStyle; }
            set { referenceStyle = value; }
        }

        public int RowCount
        {
            get { return (rowCount); }
        }

        public int ColumnCount
        {
            get { return (columnCount); }
        }

        CellInfoRange leftTop;
        public CellInfoRange SheetCorner
        {
            get { return leftTop; }
            set { leftTop = value; }
        }

        CellInfoRange topRange;
        public CellInfoRange ColumnHeader
        {
            get { return topRange; }
            set { topRange = value; }
        }

        CellInfoRange bottomRange;
        public CellInfoRange ColumnFooter
        {
            get { return bottomRange; }
            set { bottomRange = value; }
        }

        CellInfoRange leftRange;
        public CellInfoRange RowHeader
        {
            get { return leftRange; }
            set { leftRange = value; }
        }

        CellInfoRange rowSettings;
        public CellInfoRange RowSettings
        {
            get { return rowSettings; }
            set { rowSettings = value; }
        }

        StyleInfo[] _styleArray;
        public StyleInfo[] AltRowStyles
        {
            get { return _styleArray; }
            set { _styleArray = value; }
        }

        CellInfoRange columnSettings;
        public CellInfoRange ColumnSettings
        {
            get { return columnSettings; }
            set { columnSettings = value; }
        }

        #region Methods
        public static CellInfoRange FromCellRange(SheetView sheetView, CellRange cellRange, ref RowClipInfoRange rowClipInfo, ref ColumnClipInfoRange columnClipInfo)
        {
            // Overload for callers that do not need table clipboard data. That data is still
            // fetched and then discarded.
            TableViewClipboardInfo tableClipInfo = null;
            return FromCellRange(sheetView, cellRange, ref rowClipInfo, ref columnClipInfo, ref tableClipInfo);
        }

        public static CellInfoRange FromCellRange(SheetView sheetView, CellRange cellRange, ref RowClipInfoRange rowClipInfo, ref ColumnClipInfoRange columnClipInfo, ref TableViewClipboardInfo tableClipInfo)
        {
            CellInfoRange cellInfoRange = null;
            List<SpreadChart> charts = null;
			// Builds the same data object a copy would produce, with all copy options. The charts
			// list is filled by that call but not used here.
			DataObject clip = sheetView.CreateClipboardDataObject(false, cellRange, ClipboardCopyOptions.All, ref charts, true);
            // When no data object is produced, the method returns null and leaves the ref
            // arguments unchanged.
            if (clip != null)
            {
                cellInfoRange = (CellInfoRange)clip.GetData(typeof(CellInfoRange));
                rowClipInfo = (RowClipInfoRange)clip.GetData(typeof(RowClipInfoRange));
                columnClipInfo = (ColumnClipInfoRange)clip.GetData(typeof(ColumnClipInfoRange));
                // The table data is looked up by the type's full name string, unlike the three
                // lookups above, which pass the Type.
                tableClipInfo = (TableViewClipboardInfo)clip.GetData(typeof(TableViewClipboardInfo).FullName);
            }
            return cellInfoRange;
        }
        #endregion

		internal bool containsFormulas;
		private Array _data;
        private int rowCount;
        private int columnCount;
		internal System.Collections.Generic.Dictionary<GrapeCity.CalcEngine.RangeReference, string> rangeFormulas;
		internal CellRange sourceRange;
	}
}
