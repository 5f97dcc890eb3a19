/*
 * Holds a detached snapshot of one cell: its value, style, formula, note, formats, tag, link
 * position, span, conditional formats and extras such as aggregation, sticky-note style, sparkline
 * and error text. Every public constructor ends in the thirteen-argument one, which stores the
 * fields, keeps only the sheet's name and fills its own array of conditional formats with Clone()
 * results. The shorter overloads chain down to it, passing -1 for unset links, 1 for spans and
 * null for the rest. The class is binary-serializable: two serialization callbacks move a tag or
 * value that cannot be written into non-serialized fields for the duration of serialization, then
 * put them back. GetLinkString turns the zero-based link position into an absolute A1 reference.
 */
using System;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Formatter;
using FarPoint.Win.Spread.Model;
using System.Text;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// CellInfoRange オブジェクト内の単一セルの情報を表します。
    /// </summary>
    [Serializable]
    public class CellInfo
    {
        /// <summary>
        /// Stored as the reference it was given. NoteStyle reads and writes through it, and
        /// FormattedValue uses its Formatter when there is one.
        /// </summary>
        private StyleInfo style;
        /// <summary>
        /// The raw cell value. FormattedValue renders it, and PrepareForSerialization may move it
        /// to savedValue while the object is being written.
        /// </summary>
        private object value;
        private string formula;
        private string note;
        /// <summary>
        /// Stored and returned as given. FormattedValue uses neither this nor formatInfo; it relies
        /// only on the style's Formatter.
        /// </summary>
        private string formatString;
        private string aggregationFormatString;
        private IFormatProvider formatInfo;
        /// <summary>
        /// Any application object. Before serialization it is test-serialized, and it is parked in
        /// savedTag if that fails.
        /// </summary>
        private object tag;
        /// <summary>
        /// -1 marks the link as unset, and GetLinkString returns null while either this or
        /// linkColumn is -1. Both values are zero-based, so row 0 appears as "1" in the reference.
        /// </summary>
        private int linkRow = -1;
        private int linkColumn = -1;

        /// <summary>
        /// Only the sheet's name is kept, never the SheetView itself, so the snapshot holds no
        /// reference to the sheet.
        /// </summary>
        private string sheetName;
        /// <summary>
        /// Spans default to 1, which is a single unmerged cell. Public constructors without span
        /// arguments pass 1 explicitly; the internal constructor relies on these initializers.
        /// </summary>
        private int rowSpan = 1;
        private int columnSpan = 1;
        /// <summary>
        /// Holds Clone() results in an array this cell creates itself, never the caller's array.
        /// Both the constructor and the ConditionalFormats setter follow this rule.
        /// </summary>
        private ConditionalFormat[] conditionalFormats;
        /// <summary>
        /// Stays None unless the aggregation constructor or the AggregationType setter changes it.
        /// </summary>
        private AggregationType aggregationType = AggregationType.None;
        private StickyNoteStyleInfo noteStyleInfo;
        private SparklineInfo sparklineInfo;
        private string errorText;

        /// <summary>
        /// These are holding slots, excluded from serialization, used between
        /// PrepareForSerialization and RestoreAfterSerialization. The restore callback sets them
        /// back to null once it has used them.
        /// </summary>
        [NonSerialized]
        private Object savedTag;

        [NonSerialized]
        private Object savedValue;

        /// <summary>
        /// Leaves every field at its initializer: links are -1, spans are 1, aggregation is None,
        /// and everything else is null.
        /// </summary>
        internal CellInfo()
        {
        }

        /// <summary>
        /// CellInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="rawValue">設定されている値を表す一般的なオブジェクト。</param>
        /// <param name="style">書式スタイルを設定するStyleInfo オブジェクト。</param>
        /// <param name="formula">数式。</param>
        /// <param name="note">メモテキスト。</param>
        /// <param name="tag">アプリケーションが任意に使用できる追加情報。</param>
        /// <param name="rowLink">リモートクライアント アプリケーションに接続されている値の行位置。（未設定の場合は，-1）</param>
        /// <param name="columnLink">リモートクライアント アプリケーションに接続されている値の列位置。（未設定の場合は，-1）</param>
        /// <param name="formatString">表示文字列の書式。</param>
        /// <param name="formatInfo">CultureInfoなどの表示文字列の書式付け情報。</param>
        /// <param name="sheet">セルが属するシートを表すFarPoint.Win.Spread.SheetView オブジェクト。</param>
        /// <param name="rowSpan">セルの行結合。（デフォルト: 1）</param>
        /// <param name="columnSpan">セルの列結合。（デフォルト: 1）</param>
        /// <param name="formats">セルに条件付き書式を適用する，一連のConditionalFormat オブジェクト。</param>
        /// <param name="errorText">エラーセルの場合に表示するエラーテキスト。</param>
        public CellInfo( object rawValue, StyleInfo style, string formula, string note, object tag,
                         int rowLink, int columnLink, string formatString, IFormatProvider formatInfo,
                         SheetView sheet, int rowSpan, int columnSpan, ConditionalFormat[] formats, string errorText )
            : this( rawValue, style, formula, note, tag, rowLink, columnLink, formatString, formatInfo, sheet, rowSpan, columnSpan, formats )
        {
            // Runs after the base constructor has filled the common fields; this overload adds
            // only the error text.
            this.errorText = errorText;
        }

        /// <summary>
        /// CellInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="rawValue">設定されている値を表す一般的なオブジェクト。</param>
        /// <param name="style">書式スタイルを設定するStyleInfo オブジェクト。</param>
        /// <param name="formula">数式。</param>
        /// <param name="note">メモテキスト。</param>
        /// <param name="tag">アプリケーションが任意に使用できる追加情報。</param>
        /// <param name="rowLink">リモートクライアント アプリケーションに接続されている値の行位置。（未設定の場合は，-1）</param>
        /// <param name="columnLink">リモートクライアント アプリケーションに接続されている値の列位置。（未設定の場合は，-1）</param>
        /// <param name="formatString">表示文字列の書式。</param>
        /// <param name="formatInfo">CultureInfoなどの表示文字列の書式付け情報。</param>
        /// <param name="sheet">セルが属するシートを表すFarPoint.Win.Spread.SheetView オブジェクト。</param>
        /// <param name="rowSpan">セルの行結合。（デフォルト: 1）</param>
        /// <param name="columnSpan">セルの列結合。（デフォルト: 1）</param>
        /// <param name="formats">セルに条件付き書式を適用する，一連のConditionalFormat オブジェクト。</param>
        public CellInfo( object rawValue, StyleInfo style, string formula, string note, object tag,
                         int rowLink, int columnLink, string formatString, IFormatProvider formatInfo,
                         SheetView sheet, int rowSpan, int columnSpan, ConditionalFormat[] formats )
        {
            // Every public overload ends in this constructor. Value, style, formula, note and tag
            // are assigned as references, so the objects passed in are shared with the caller.
            this.value = rawValue;
            this.style = style;
            this.formula = formula;
            this.note = note;
            this.tag = tag;
            this.formatString = formatString;
            this.formatInfo = formatInfo;
            this.linkRow = rowLink;
            this.linkColumn = columnLink;

            // A null sheet leaves sheetName null rather than empty.
            if ( sheet != null )
            {
                this.sheetName = sheet.SheetName;
            }
            // Spans are stored as given with no range check, so 0 or negative values pass through
            // unchanged.
            this.rowSpan = rowSpan;
            this.columnSpan = columnSpan;

            // Null formats leave conditionalFormats null. Otherwise a new array of the same
            // length, GetLength(0) on the one-dimensional array, gets each element's Clone()
            // result, so this cell never shares the caller's array.
            if ( formats != null )
            {
                this.conditionalFormats = new ConditionalFormat[formats.GetLength( 0 )];
                for ( int i = 0; i < formats.GetLength( 0 ); i++ )
                {
                    this.conditionalFormats[i] = (ConditionalFormat)formats[i].Clone();
                }
            }
        }

        /// <summary>
        /// CellInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="rawValue">設定されている値を表す一般的なオブジェクト。</param>
        /// <param name="style">書式スタイルを設定するStyleInfo オブジェクト。</param>
        /// <param name="formula">数式。</param>
        /// <param name="note">メモテキスト。</param>
        /// <param name="tag">アプリケーションが任意に使用できる追加情報。</param>
        /// <param name="rowLink">リモートクライアント アプリケーションに接続されている値の行位置。（未設定の場合は，-1）</param>
        /// <param name="columnLink">リモートクライアント アプリケーションに接続されている値の列位置。（未設定の場合は，-1）</param>
        /// <param name="formatString">表示文字列の書式。</param>
        /// <param name="formatInfo">CultureInfoなどの表示文字列の書式付け情報。</param>
        /// <param name="sheet">セルが属するシートを表すFarPoint.Win.Spread.SheetView オブジェクト。</param>
        /// <param name="rowSpan">セルの行結合。（デフォルト: 1）</param>
        /// <param name="columnSpan">セルの列結合。（デフォルト: 1）</param>
        /// <param name="formats">セルに条件付き書式を適用する，一連のConditionalFormat オブジェクト。</param>
        /// <param name="aggregationType">集計行に指定した計算方法。</param>
        /// <param name="aggregationFormatString">集計行セルに表示された文字列の書式。</param>
        public CellInfo( object rawValue, StyleInfo style, string formula, string note, object tag,
                         int rowLink, int columnLink, string formatString, IFormatProvider formatInfo,
                         SheetView sheet, int rowSpan, int columnSpan, ConditionalFormat[] formats,
                         AggregationType aggregationType, string aggregationFormatString )
            : this( rawValue, style, formula, note, tag, rowLink, columnLink, formatString, formatInfo,
                    sheet, rowSpan, columnSpan, formats )
        {
            // The aggregation settings are applied after the base constructor. Every other
            // overload leaves aggregationType at None and the aggregation format null.
            this.aggregationType = aggregationType;
            this.aggregationFormatString = aggregationFormatString;
        }

        /// <summary>
        /// CellInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="rawValue">設定されている値を表す一般的なオブジェクト。</param>
        /// <param name="style">書式スタイルを設定するStyleInfo オブジェクト。</param>
        /// <param name="formula">数式。</param>
        /// <param name="note">メモテキスト。</param>
        /// <param name="tag">アプリケーションが任意に使用できる追加情報。</param>
        /// <param name="rowLink">リモートクライアント アプリケーションに接続されている値の行位置。（未設定の場合は，-1）</param>
        /// <param name="columnLink">リモートクライアント アプリケーションに接続されている値の列位置。（未設定の場合は，-1）</param>
        /// <param name="formatString">表示文字列の書式。</param>
        /// <param name="formatInfo">CultureInfoなどの表示文字列の書式付け情報。</param>
        /// <param name="sheet">セルが属するシートを表すFarPoint.Win.Spread.SheetView オブジェクト。</param>
        /// <param name="rowSpan">セルの行結合。（デフォルト: 1）</param>
        /// <param name="columnSpan">セルの列結合。（デフォルト: 1）</param>
        /// <param name="formats">セルに条件付き書式を適用する，一連のConditionalFormat オブジェクト。</param>
        /// <param name="noteStyleInfo">付箋を含むノートスタイル情報</param>
        public CellInfo( object rawValue, StyleInfo style, string formula, string note, object tag,
                         int rowLink, int columnLink, string formatString, IFormatProvider formatInfo,
                         SheetView sheet, int rowSpan, int columnSpan, ConditionalFormat[] formats,
                         StickyNoteStyleInfo noteStyleInfo )
            : this( rawValue, style, formula, note, tag, rowLink, columnLink, formatString, formatInfo,
                    sheet, rowSpan, columnSpan, formats )
        {
            // Only this overload and the ones that chain through it set noteStyleInfo.
            this.noteStyleInfo = noteStyleInfo;
        }

        /// <summary>
        /// CellInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="rawValue">設定されている値を表す一般的なオブジェクト。</param>
        /// <param name="style">書式スタイルを設定するStyleInfo オブジェクト。</param>
        /// <param name="formula">数式。</param>
        /// <param name="note">メモテキスト。</param>
        /// <param name="tag">アプリケーションが任意に使用できる追加情報。</param>
        /// <param name="rowLink">リモートクライアント アプリケーションに接続されている値の行位置。（未設定の場合は，-1）</param>
        /// <param name="columnLink">リモートクライアント アプリケーションに接続されている値の列位置。（未設定の場合は，-1）</param>
        /// <param name="formatString">表示文字列の書式。</param>
        /// <param name="formatInfo">CultureInfoなどの表示文字列の書式付け情報。</param>
        /// <param name="sheet">セルが属するシートを表すFarPoint.Win.Spread.SheetView オブジェクト。</param>
        /// <param name="rowSpan">セルの行結合。（デフォルト: 1）</param>
        /// <param name="columnSpan">セルの列結合。（デフォルト: 1）</param>
        /// <param name="formats">セルに条件付き書式を適用する，一連のConditionalFormat オブジェクト。</param>
        /// <param name="noteStyleInfo">付箋を含むノートスタイル情報</param>
        /// <param name="sparklineInfo">スパークライン情報</param>
        public CellInfo( object rawValue, StyleInfo style, string formula, string note, object tag,
                         int rowLink, int columnLink, string formatString, IFormatProvider formatInfo,
                         SheetView sheet, int rowSpan, int columnSpan, ConditionalFormat[] formats,
                         StickyNoteStyleInfo noteStyleInfo, SparklineInfo sparklineInfo )
            : this( rawValue, style, formula, note, tag, rowLink, columnLink, formatString, formatInfo, sheet,
                    rowSpan, columnSpan, formats, noteStyleInfo )
        {
            // Chains through the sticky-note overload first, so both noteStyleInfo and
            // sparklineInfo end up set.
            this.sparklineInfo = sparklineInfo;
        }

        /// <summary>
        /// CellInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="rawValue">設定されている値を表す一般的なオブジェクト。</param>
        /// <param name="style">書式スタイルを設定するStyleInfo オブジェクト。</param>
        /// <param name="formula">数式。</param>
        /// <param name="note">メモテキスト。</param>
        /// <param name="tag">アプリケーションが任意に使用できる追加情報。</param>
        /// <param name="rowLink">リモートクライアント アプリケーションに接続されている値の行位置。（未設定の場合は，-1）</param>
        /// <param name="columnLink">リモートクライアント アプリケーションに接続されている値の列位置。（未設定の場合は，-1）</param>
        /// <param name="formatString">表示文字列の書式。</param>
        /// <param name="formatInfo">CultureInfoなどの表示文字列の書式付け情報。</param>
        /// <param name="sheet">セルが属するシートを表すFarPoint.Win.Spread.SheetView オブジェクト。</param>
        /// <param name="rowSpan">セルの行結合。（デフォルト: 1）</param>
        /// <param name="columnSpan">セルの列結合。（デフォルト: 1）</param>
        /// <param name="formats">セルに条件付き書式を適用する，一連のConditionalFormat オブジェクト。</param>
        /// <param name="noteStyleInfo">付箋を含むノートスタイル情報</param>
        /// <param name="sparklineInfo">スパークライン情報</param>
        /// <param name="errorText">エラーセルの場合に表示するエラーテキスト。</param>
        public CellInfo( object rawValue, StyleInfo style, string formula, string note, object tag,
                         int rowLink, int columnLink, string formatString, IFormatProvider formatInfo,
                         SheetView sheet, int rowSpan, int columnSpan, ConditionalFormat[] formats,
                         StickyNoteStyleInfo noteStyleInfo, SparklineInfo sparklineInfo, string errorText )
            : this(
                rawValue, style, formula, note, tag, rowLink, columnLink, formatString, formatInfo, sheet, rowSpan,
                columnSpan,
                formats, noteStyleInfo, sparklineInfo )
        {
            // This is the fullest overload. It reaches the base through the sparkline and
            // sticky-note overloads and sets errorText last.
            this.errorText = errorText;
        }

        /// <summary>
        /// CellInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="rawValue">設定されている値を表す一般的なオブジェクト。</param>
        /// <param name="style">書式スタイルを設定するStyleInfo オブジェクト。</param>
        /// <param name="formula">数式。</param>
        /// <param name="note">メモテキスト。</param>
        /// <param name="tag">アプリケーションが任意に使用できる追加情報。</param>
        /// <param name="rowLink">リモートクライアント アプリケーションに接続されている値の行位置。（未設定の場合は，-1）</param>
        /// <param name="columnLink">リモートクライアント アプリケーションに接続されている値の列位置。（未設定の場合は，-1）</param>
        /// <param name="formatString">表示文字列の書式。</param>
        /// <param name="formatInfo">CultureInfoなどの表示文字列の書式付け情報。</param>
        /// <param name="sheet">セルが属するシートを表すFarPoint.Win.Spread.SheetView オブジェクト。</param>
        /// <param name="rowSpan">セルの行結合。（デフォルト: 1）</param>
        /// <param name="columnSpan">セルの列結合。（デフォルト: 1）</param>
        public CellInfo( object rawValue, StyleInfo style, string formula, string note, object tag,
                         int rowLink, int columnLink, string formatString, IFormatProvider formatInfo,
                         SheetView sheet, int rowSpan, int columnSpan )
            : this( rawValue, style, formula, note, tag, rowLink, columnLink, formatString, formatInfo, sheet, rowSpan,
                    columnSpan, null )
        {
        }

        /// <summary>
        /// CellInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="rawValue">設定されている値を表す一般的なオブジェクト。</param>
        /// <param name="style">書式スタイルを設定するStyleInfo オブジェクト。</param>
        /// <param name="formula">数式。</param>
        /// <param name="note">メモテキスト。</param>
        /// <param name="tag">アプリケーションが任意に使用できる追加情報。</param>
        /// <param name="rowLink">リモートクライアント アプリケーションに接続されている値の行位置。（未設定の場合は，-1）</param>
        /// <param name="columnLink">リモートクライアント アプリケーションに接続されている値の列位置。（未設定の場合は，-1）</param>
        /// <param name="formatString">表示文字列の書式。</param>
        /// <param name="formatInfo">CultureInfoなどの表示文字列の書式付け情報。</param>
        /// <param name="sheet">セルが属するシートを表すFarPoint.Win.Spread.SheetView オブジェクト。</param>
        public CellInfo( object rawValue, StyleInfo style, string formula, string note, object tag,
                         int rowLink, int columnLink, string formatString, IFormatProvider formatInfo,
                         SheetView sheet )
            : this( rawValue, style, formula, note, tag, rowLink, columnLink, formatString, formatInfo, sheet, 1,
                    1 )
        {
        }

        /// <summary>
        /// CellInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="rawValue">設定されている値を表す一般的なオブジェクト。</param>
        public CellInfo( object rawValue ) : this( rawValue, null ) { }

        /// <summary>
        /// CellInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="rawValue">設定されている値を表す一般的なオブジェクト。</param>
        /// <param name="style">書式スタイルを設定するStyleInfo オブジェクト。</param>
        public CellInfo( object rawValue, StyleInfo style ) : this( rawValue, style, null )
        {
        }

        /// <summary>
        /// CellInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="rawValue">設定されている値を表す一般的なオブジェクト。</param>
        /// <param name="style">書式スタイルを表すFarPoint.Win.Spread.StyleInfo オブジェクト。</param>
        /// <param name="formula">数式。</param>
        public CellInfo( object rawValue, StyleInfo style, string formula ) : this( rawValue, style, formula, null )
        {
        }

        /// <summary>
        /// CellInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="rawValue">設定されている値を表す一般的なオブジェクト。</param>
        /// <param name="style">書式スタイルを表すFarPoint.Win.Spread.StyleInfo オブジェクト。</param>
        /// <param name="formula">数式。</param>
        /// <param name="note">メモテキスト。</param>
        public CellInfo( object rawValue, StyleInfo style, string formula, string note ) : this( rawValue, style, formula, note, null, -1, -1 )
        {
        }

        /// <summary>
        /// CellInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="rawValue">設定されている値を表す一般的なオブジェクト。</param>
        /// <param name="style">書式スタイルを表すFarPoint.Win.Spread.StyleInfo オブジェクト。</param>
        /// <param name="formula">数式。</param>
        /// <param name="note">メモテキスト。</param>
        /// <param name="tag">アプリケーションが任意に使用できる追加情報。</param>
        public CellInfo( object rawValue, StyleInfo style, string formula, string note, object tag )
            : this( rawValue, style, formula, note, tag, -1, -1 )
        {
        }

        /// <summary>
        /// CellInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="rawValue">設定されている値を表す一般的なオブジェクト。</param>
        /// <param name="style">書式スタイルを表すFarPoint.Win.Spread.StyleInfo オブジェクト。</param>
        /// <param name="formula">数式。</param>
        /// <param name="note">メモテキスト。</param>
        /// <param name="tag">アプリケーションが任意に使用できる追加情報。</param>
        /// <param name="rowLink">リモートクライアント アプリケーションに接続されている値の行位置。（未設定の場合は，-1）</param>
        /// <param name="columnLink">リモートクライアント アプリケーションに接続されている値の列位置。（未設定の場合は，-1）</param>
        public CellInfo( object rawValue, StyleInfo style, string formula, string note, object tag, int rowLink,
                         int columnLink )
            : this( rawValue, style, formula, note, tag, rowLink, columnLink, null, null, null )
        {
        }

        /// <summary>
        /// セルの内容が存在するシートの名前を取得または設定します。
        /// </summary>
        public string SheetName
        {
            get { return sheetName; }
            set { sheetName = value; }
        }

        /// <summary>
        /// セルのスパークライン情報を取得または設定します。
        /// </summary>
        public SparklineInfo SparklineInfo
        {
            get { return sparklineInfo; }
            set { sparklineInfo = value; }
        }

        /// <summary>
        /// 表示文字列の形式を取得または設定します。
        /// 設定方法は，DateTimeFormatInfo クラス，NumberFormatInfo クラスを参照ください。
        /// </summary>
        public string FormatString
        {
            get { return formatString; }
            set { formatString = value; }
        }

        /// <summary>
        /// 集計行に指定した計算方法を取得または設定します。
        /// </summary>
        public AggregationType AggregationType
        {
            get { return aggregationType; }
            set { aggregationType = value; }
        }

        /// <summary>
        /// 集計行セルに表示された文字列の書式を取得または設定します。
        /// </summary>
        public string AggregationFormatString
        {
            get { return aggregationFormatString; }
            set { aggregationFormatString = value; }
        }

        /// <summary>
        /// CultureInfoなどの表示文字列の書式付け情報。
        /// </summary>
        public IFormatProvider FormatInfo
        {
            get { return formatInfo; }
            set { formatInfo = value; }
        }

        /// <summary>
        /// セルのメモテキストを取得または設定します。
        /// </summary>
        public string Note
        {
            get { return note; }
            set { note = value; }
        }

        /// <summary>
        /// エラーセルの場合に表示するエラーテキストを取得または設定します。
        /// </summary>
        public string ErrorText
        {
            get { return errorText; }
            set { errorText = value; }
        }

        /// <summary>
        /// セル上でマウスのポインタが動かなくなったときに、メモを表示するかどうかを指定する列挙を取得または設定します。
        /// </summary>
        public NoteStyle NoteStyle
        {
            get
            {
                // Without a style, the getter reports PopupNote as the default and the setter
                // drops the value without error. A note style is therefore stored only once Style
                // is non-null.
                if ( this.style == null )
                    return NoteStyle.PopupNote;

                return this.style.NoteStyle;
            }
            set
            {
                if ( this.style != null )
                    this.style.NoteStyle = value;
            }
        }

        /// <summary>
        /// 付箋エディターの更新情報を設定するためのStickyNoteStyleInfo オブジェクト。
        /// </summary>
        public StickyNoteStyleInfo NoteStyleInfo
        {
            get { return this.noteStyleInfo; }
            set { this.noteStyleInfo = value; }
        }

        /// <summary>
        /// アプリケーションが任意に使用できる追加情報を取得または設定します。
        /// </summary>
        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// The OnSerializing attribute makes this run just before the object is written. A tag or
        /// value that cannot be written is moved aside and its field nulled, so the stream holds
        /// null in its place; RestoreAfterSerialization puts the live objects back.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        internal void PrepareForSerialization( System.Runtime.Serialization.StreamingContext context )
        {
            // Cleared first, so a reference left over from an earlier pass cannot be restored over
            // the current tag.
            this.savedTag = null;

            if ( tag != null )
            {
                // SerializableAttribute属性が設定されているかISerializableか
                bool isSerializable = tag.GetType().IsSerializable || tag is System.Runtime.Serialization.ISerializable;
                // Passing the type check alone is not enough, because a marked type may still hold
                // members that cannot be serialized. The tag is therefore serialized into a
                // throwaway MemoryStream, and any exception marks it as not serializable.
                if ( isSerializable )
                {
                    System.IO.MemoryStream stream = null;
                    try
                    {
                        stream = new System.IO.MemoryStream();
                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter =
                            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        formatter.Serialize( stream, tag );
                    }
                    catch
                    {
                        isSerializable = false;
                    }
                    finally
                    {
                        if ( stream != null )
                        {
                            // The stream is only a probe: its bytes are discarded, and the finally
                            // block closes it even when Serialize throws.
                            stream.Close();
                        }
                    }
                }

                // A tag that failed either the type check or the trial run is kept alive in
                // savedTag, and the field is nulled for the write.
                if ( !isSerializable )
                {
                    // Serializable設定なしの場合は、退避
                    this.savedTag = tag;
                    tag = null;
                }
            }

            // Unlike the tag, the value is judged only by its type's serializable flag or
            // ISerializable, with no trial serialization.
            if ( value != null )
            {
                // SerializableAttribute属性が設定されているかISerializableか
                bool isValueSerializable = value.GetType().IsSerializable || value is System.Runtime.Serialization.ISerializable;
                if ( !isValueSerializable )
                {
                    // Serializable設定なしの場合は、退避
                    this.savedValue = value;
                    value = null;
                }
            }
        }

        /// <summary>
        /// The OnSerialized attribute makes this run after the object has been written; it returns
        /// the parked tag and value to their fields. A null check is enough because only non-null
        /// references are ever parked.
        /// </summary>
        [System.Runtime.Serialization.OnSerialized]
        internal void RestoreAfterSerialization( System.Runtime.Serialization.StreamingContext context )
        {
            // 退避していた場合は、復元
            if ( this.savedTag != null )
            {
                tag = this.savedTag;
                this.savedTag = null;
            }

            // 退避していた場合は、復元
            if ( this.savedValue != null )
            {
                value = this.savedValue;
                this.savedValue = null;
            }
        }

        /// <summary>
        /// セルに条件付き書式を適用する，一連のConditionalFormat オブジェクトを取得または設定します。
        /// </summary>
        public ConditionalFormat[] ConditionalFormats
        {
            get { return this.conditionalFormats; }
            // Follows the same copy rule as the constructor: a new array of Clone() results, or
            // null when given null. The getter returns the stored array itself, so a caller who
            // edits its slots changes this cell.
            set
            {
                if ( value != null )
                {
                    this.conditionalFormats = new ConditionalFormat[value.GetLength( 0 )];
                    for ( int i = 0; i < value.GetLength( 0 ); i++ )
                    {
                        this.conditionalFormats[i] = (ConditionalFormat)value[i].Clone();
                    }
                }
                else
                {
                    this.conditionalFormats = null;
                }
            }
        }

        /// <summary>
        /// リンク先セルの絶対参照文字列 (例: $A$1) を求めます。
        /// </summary>
        /// <returns>リンク先セルの絶対参照文字列。リンクが未設定の場合は null。</returns>
        public string GetLinkString()
        {
            // Only -1 counts as unset, and both coordinates must be set to get a reference.
            if ( linkRow == -1 || linkColumn == -1 )
                return null;

            StringBuilder builder = new StringBuilder();
            // Column letters form bijective base 26 (1=A, 26=Z, 27=AA), so the zero-based index is
            // first shifted to one-based.
            int column = this.linkColumn + 1;
            builder.Append( "$" );
            StringBuilder letters = new StringBuilder();
            // Letters come out least significant first. For linkColumn 27, column 28 gives 'B'
            // because (28-1)%26=1; the column then becomes 27/26=1, which gives 'A', so the
            // builder holds "BA".
            while ( column > 0 )
            {
                letters.Append( (char)( (int)'A' + ( ( column - 1 ) % 26 ) ) );
                column = ( column - 1 ) / 26;
            }
            // Reverses the letters in place by swapping from both ends toward the middle, turning
            // "BA" into "AB". A single letter is left as it is.
            for ( int index = 0; index < letters.Length / 2; index++ )
            {
                char temp = letters[index];
                letters[index] = letters[letters.Length - index - 1];
                letters[letters.Length - index - 1] = temp;
            }
            builder.Append( letters.ToString() );
            builder.Append( "$" );
            // The row is shifted to one-based, so linkRow 4 with linkColumn 27 gives "$AB$5", and
            // linkRow 0 with linkColumn 0 gives "$A$1".
            builder.Append( ( this.linkRow + 1 ).ToString() );

            return builder.ToString();
        }

        /// <summary>
        /// セルに適用するスタイルを表すStyleInfo オブジェクトを取得または設定します。
        /// </summary>
        public StyleInfo Style
        {
            get { return style; }
            set { style = value; }
        }

        /// <summary>
        /// セルの数式を表す文字列を取得または設定します。
        /// </summary>
        public string Formula
        {
            get { return formula; }
            set { formula = value; }
        }

        /// <summary>
        /// セルの表示文字列を取得します。
        /// </summary>
        public string FormattedValue
        {
            get
            {
                // The style's Formatter, when present, decides the text. Otherwise the value's
                // ToString() is used, and a null value gives an empty string rather than null.
                if ( style != null && style.Formatter != null )
                {
                    return style.Formatter.Format( value );
                }

                return value != null ? value.ToString() : string.Empty;
            }
        }

        /// <summary>
        /// セルに設定されている値を表す一般的なオブジェクトを取得または設定します。
        /// </summary>
        public object Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        /// <summary>
        /// セルにリンクされている値の行位置を取得または設定します。  
        /// （未設定の場合は，-1）
        /// </summary>
        public int LinkRow
        {
            // GetLinkString treats only -1 as unset for this and LinkColumn; other values are used
            // as they are.
            get { return linkRow; }
            set { linkRow = value; }
        }

        /// <summary>
        /// セルにリンクされている値の列位置を取得または設定します。  
        /// （未設定の場合は，-1）
        /// </summary>
        public int LinkColumn
        {
            get { return linkColumn; }
            set { linkColumn = value; }
        }

        /// <summary>
        /// セルの行結合。（デフォルト: 1）
        /// </summary>
        public int RowSpan
        {
            get { return rowSpan; }
            set { rowSpan = value; }
        }

        /// <summary>
        /// セルの列結合。（デフォルト: 1）
        /// </summary>
        public int ColumnSpan
        {
            get { return columnSpan; }
            set { columnSpan = value; }
        }
    }
}
