/*
 * Stores a rectangular block of CellInfo snapshots in a two-dimensional array, together with what
 * is needed to rebuild the block elsewhere: default and alternating row styles, reference style,
 * conditional formattings, data validation, and nested CellInfoRange objects for the headers,
 * footer, sheet corner, row and column settings and filter bar. The constructor sizes the storage,
 * the indexer reads and writes it, and FromCellRange fills an instance by asking a sheet to build
 * clipboard data for a range, then pulling the stored objects back out of that data object. The
 * nested parts are CellInfoRange objects too, so the same indexer and counts apply to each of
 * them.
 */
using System;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// 指定されたセル範囲から取得されるセル情報を保持します。
    /// </summary>
    [Serializable]
    public class CellInfoRange
    {
        internal bool isPartial;
        /// <summary>
        /// Created as CellInfo[rows, columns] and reached only through Array.GetValue and SetValue
        /// in the indexer.
        /// </summary>
        private System.Array cells;
        /// <summary>
        /// Holds the counts passed to the constructor, kept even when they are negative and the
        /// storage was clamped to 1.
        /// </summary>
        private int rowCount;
        private int columnCount;
        private FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle;
        /// <summary>
        /// Each header, footer, corner and settings region is a separate CellInfoRange with its own
        /// dimensions, and each is null until something assigns it.
        /// </summary>
        private CellInfoRange columnHeader;
        private CellInfoRange rowHeader;
        /// <summary>
        /// SheetName Field
        /// </summary>
        public string SheetName = string.Empty;
        private CellInfoRange sheetCorner;
        private CellInfoRange columnFooter;
        private CellInfoRange rowSettings;
        private CellInfoRange columnSettings;
        private StyleInfo[] altRowStyles;
        private StyleInfo defaultStyle;
        /// <summary>
        /// Starts at Unknown until something sets it through the internal ClipboardBehavior
        /// property.
        /// </summary>
        private ClipboardBehavior clipboardBehavior = ClipboardBehavior.Unknown;
        internal Dictionary<RangeReference, string> rangeReferences;
        internal CellRange sourceRange;
        private StyleInfo columnFooterSheetCornerStyleInfo;
        private CellInfoRange filterBarSettings;
        private ConditionalFormatting[] conditionalFormattings;
        private int[] runtimeIds;
        private int anchorRow;
        private int anchorColumn;
        private global::DataValidationInfo[] dataValidationInfos;

        /// <summary>
        /// セルの規定スタイルを表すStyleInfo オブジェクトを取得または設定します。
        /// </summary>
        public StyleInfo DefaultStyle
        {
            get { return this.defaultStyle; }
            set { this.defaultStyle = value; }
        }

        /// <summary>
        /// フッタ行のシートコーナー部分のスタイルを表すStyleInfo オブジェクトを取得または設定します。
        /// </summary>
        public StyleInfo ColumnFooterSheetCornerStyleInfo
        {
            get { return this.columnFooterSheetCornerStyleInfo; }
            set { this.columnFooterSheetCornerStyleInfo = value; }
        }

        /// <summary>
        /// フィルタバーのデータを保持するCellInfoRange オブジェクトを取得または設定します。
        /// </summary>
        public CellInfoRange FilterBarSettings
        {
            get { return this.filterBarSettings; }
            set { this.filterBarSettings = value; }
        }

        /// <summary>
        /// 条件付き書式を設定する一連のConditionalFormatting オブジェクトを取得または設定します。
        /// </summary>
        public ConditionalFormatting[] ConditionalFormattings
        {
            get { return this.conditionalFormattings; }
            set { this.conditionalFormattings = value; }
        }

        /// <summary>
        ///セル範囲データのランタイムIDを含む配列
        /// </summary>
        public int[] RuntimeIDs
        {
            get { return this.runtimeIds; }
            set { this.runtimeIds = value; }
        }

        internal int AnchorRow
        {
            get { return this.anchorRow; }
            set { this.anchorRow = value; }
        }

        internal int AnchorColumn
        {
            get { return this.anchorColumn; }
            set { this.anchorColumn = value; }
        }

        internal ClipboardBehavior ClipboardBehavior
        {
            get { return this.clipboardBehavior; }
            set { this.clipboardBehavior = value; }
        }

        internal global::DataValidationInfo[] DataValidationInfos
        {
            get { return this.dataValidationInfos; }
            set { this.dataValidationInfos = value; }
        }

        /// <summary>
        /// 指定された行数、列数でCellInfoRange クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="row">セル範囲の行数</param>
        /// <param name="column">セル範囲の列数</param>
        public CellInfoRange( int row, int column )
        {
            // Negative dimensions are clamped to 1 for the array only: CellInfoRange(-1, 3)
            // allocates 1x3 storage while RowCount still returns -1. A zero dimension allocates an
            // empty array, so every indexer access then throws from GetValue or SetValue.
            this.cells = Array.CreateInstance( typeof( CellInfo ), ( row < 0 ) ? 1 : row, ( column < 0 ) ? 1 : column );
            this.rowCount = row;
            this.columnCount = column;
        }

        /// <summary>
        /// 指定したインデックスの要素を取得または設定します。
        /// </summary>
        /// <param name="row">配列内にある要素の位置を表すゼロから始まるインデックス。</param>
        /// <param name="column">配列内にある要素の位置を表すゼロから始まるインデックス。</param>
        /// <returns> 配列内で指定したインデックス位置にある要素。</returns>
        public CellInfo this[int row, int column]
        {
            get
            {
                // Negative indices return null instead of throwing. Indices at or past the array
                // bounds still throw IndexOutOfRangeException from GetValue.
                if ( row < 0 )
                    return null;

                if ( column < 0 )
                    return null;

                return (CellInfo)this.cells.GetValue( row, column );
            }
            set
            {
                // Writes with a negative index are dropped without error. Out-of-range positive
                // indices throw from SetValue.
                if ( row < 0 )
                    return;

                if ( column < 0 )
                    return;

                this.cells.SetValue( value, row, column );
            }
        }

        /// <summary>
        /// セル範囲の参照スタイル (A1 スタイルまたは R1C1 スタイル) を表すReferenceStyle 列挙値を取得または設定します。
        /// </summary>
        public FarPoint.Win.Spread.Model.ReferenceStyle ReferenceStyle
        {
            get { return this.referenceStyle; }
            set { this.referenceStyle = value; }
        }

        /// <summary>
        /// CellInfoRange オブジェクトの行数を取得します。
        /// </summary>
        public int RowCount
        {
            get { return this.rowCount; }
        }

        /// <summary>
        /// CellInfoRange オブジェクトの列数を取得します。
        /// </summary>
        public int ColumnCount
        {
            get { return this.columnCount; }
        }

        /// <summary>
        /// シートコーナーを表すCellInfoRange オブジェクトを取得または設定します。
        /// </summary>
        public CellInfoRange SheetCorner
        {
            get { return this.sheetCorner; }
            set { this.sheetCorner = value; }
        }

        /// <summary>
        /// 列ヘッダを表すCellInfoRange オブジェクトを取得または設定します。
        /// </summary>
        public CellInfoRange ColumnHeader
        {
            get { return this.columnHeader; }
            set { this.columnHeader = value; }
        }

        /// <summary>
        /// 列フッタを表すCellInfoRange オブジェクトを取得または設定します。
        /// </summary>
        public CellInfoRange ColumnFooter
        {
            get { return this.columnFooter; }
            set { this.columnFooter = value; }
        }

        /// <summary>
        /// 行ヘッダを表すCellInfoRange オブジェクトを取得または設定します。
        /// </summary>
        public CellInfoRange RowHeader
        {
            get { return this.rowHeader; }
            set { this.rowHeader = value; }
        }

        /// <summary>
        /// 行設定を表すCellInfoRange オブジェクトを取得または設定します。
        /// </summary>
        public CellInfoRange RowSettings
        {
            get { return this.rowSettings; }
            set { this.rowSettings = value; }
        }

        /// <summary>
        /// 縞模様の行のスタイルを表すStyleInfo 配列を取得または設定します。
        /// </summary>
        public StyleInfo[] AltRowStyles
        {
            get { return this.altRowStyles; }
            set { this.altRowStyles = value; }
        }

        /// <summary>
        /// 列設定を表すCellInfoRange オブジェクトを取得または設定します。
        /// </summary>
        public CellInfoRange ColumnSettings
        {
            get { return this.columnSettings; }
            set { this.columnSettings = value; }
        }

        /// <summary>
        /// 指定されたExcel シートのセル範囲からCellInfoRange クラスの新しいインスタンスを作成します。
        /// </summary>
        /// <param name="sheetView">Excel シートを表すSheetView オブジェクト。</param>
        /// <param name="cellRange">シートのセル範囲を表すFarPoint.Win.Spread.Model.CellRange オブジェクト。</param>
        /// <param name="rowClipInfo">range 行情報が格納されるRowClipInfoRange オブジェクト。</param>
        /// <param name="columnClipInfo">range 列情報が格納されるColumnClipInfoRange オブジェクト。</param>
        /// <returns>FarPoint.Win.Spread.CellInfoRange オブジェクト (指定したrange を示す)。</returns>
        public static CellInfoRange FromCellRange( SheetView sheetView, CellRange cellRange,
                                                   ref RowClipInfoRange rowClipInfo, ref ColumnClipInfoRange columnClipInfo )
        {
            // Fetches the table clipboard info into a local and discards it, so this overload
            // returns the same range as the five-argument one.
            TableViewClipboardInfo tableClipInfo = null;
            return FromCellRange( sheetView, cellRange, ref rowClipInfo, ref columnClipInfo, ref tableClipInfo );
        }

        /// <summary>
        /// 指定されたExcel シートのセル範囲からCellInfoRange クラスの新しいインスタンスを作成します。
        /// </summary>
        /// <param name="sheetView">Excel シートを表すSheetView オブジェクト。</param>
        /// <param name="cellRange">シートのセル範囲を表すFarPoint.Win.Spread.Model.CellRange オブジェクト。</param>
        /// <param name="rowClipInfo">range 行情報が格納されるRowClipInfoRange オブジェクト。</param>
        /// <param name="columnClipInfo">range 列情報が格納されるColumnClipInfoRange オブジェクト。</param>
        /// <param name="tableClipInfo">range テーブル情報が格納されるTableViewClipboardInfo オブジェクト。</param>
        /// <returns>FarPoint.Win.Spread.CellInfoRange オブジェクト (指定したrange を示す)。</returns>
        public static CellInfoRange FromCellRange( SheetView sheetView, CellRange cellRange,
                                                   ref RowClipInfoRange rowClipInfo, ref ColumnClipInfoRange columnClipInfo,
                                                   ref TableViewClipboardInfo tableClipInfo )
        {
            List<SpreadChart> list = null;
            // Asks the sheet for clipboard data covering cellRange with ClipboardCopyOptions.All.
            // The charts it collects into list are not used here.
            DataObject dataObject = sheetView.BuildClipboardData( false, cellRange, ClipboardCopyOptions.All, ref list, true );
            CellInfoRange cellInfoRange = null;

            // When the sheet returns no data object, the method returns null and leaves all three
            // ref arguments as the caller passed them.
            if ( dataObject != null )
            {
                // Each part is looked up under its own format in the data object, and a part that
                // is not present comes back as null.
                cellInfoRange = (CellInfoRange)dataObject.GetData( typeof( CellInfoRange ) );
                rowClipInfo = (RowClipInfoRange)dataObject.GetData( typeof( RowClipInfoRange ) );
                columnClipInfo = (ColumnClipInfoRange)dataObject.GetData( typeof( ColumnClipInfoRange ) );
                // The table info is requested by the type's full name string rather than by its
                // Type.
                tableClipInfo = (TableViewClipboardInfo)dataObject.GetData( typeof( TableViewClipboardInfo ).FullName );
            }
            return cellInfoRange;
        }
    }
}
