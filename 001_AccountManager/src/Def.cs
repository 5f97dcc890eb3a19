/*
 * Holds application-wide settings shared across the program: display texts, a picture size limit,
 * colors for grid, image and button states, aggregate grid dimensions, and enums that classify
 * entries, date ranges and aggregation. Apart from the three const values, these are public static
 * fields that are not read-only, so any code can reassign them at runtime and every later reader
 * sees the new value.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AccountManager
{
    /// <summary>
    /// このシステム独自のグローバル定数および共通関数クラス
    /// </summary>
    public class Def
    {
        #region 定数

        public const string NO_BUNRUI_TEXT = "（分類なし）";

        public const string DATE_MIN_MAX_TEXT = "指定なし";

        public const int MAX_PICTURE_SIZE = 2400;


        public static Color COLOR_NOT_MATCH = Color.LightCoral;
        public static Color COLOR_NON_DATA = Color.Silver;
        public static Color COLOR_IMAGE_BACK = Color.Gainsboro;
        public static Color COLOR_DETAIL_IMAGE_BACK1 = Color.White;
        public static Color COLOR_DETAIL_IMAGE_BACK2 = Color.Black;
        public static Color COLOR_DETAIL_IMAGE_BACK_DISABLED = Color.Gainsboro;
        public static Color COLOR_EXISTS_IMAGE = Color.Red;
        public static Color COLOR_TAB_ACTIVE = Color.Beige;
        public static Color COLOR_BUTTON_ON = Color.Yellow;
        public static Color COLOR_BUTTON_OFF = Color.Transparent;
        public static Color COLOR_BALANCE = Color.Beige;
        /// <summary>
        /// FromArgb(100, ...) keeps LavenderBlush's RGB but sets alpha to 100 of 255, so the fill
        /// is partly see-through over what lies beneath.
        /// </summary>
        public static Color COLOR_IN_OUT = Color.FromArgb(100, Color.LavenderBlush);
        public static Color COLOR_KAKUNIN = Color.FromArgb(100, Color.LightGreen);
        /// <summary>
        /// Alpha 150 makes this fill more opaque than the two alpha-100 colors above.
        /// </summary>
        public static Color COLOR_TITLE_COLUMN = Color.FromArgb(150, Color.Ivory);
        public static Color COLOR_HEADER_BACK2 = Color.PowderBlue;
        public static Color COLOR_NO_BUNRUI = Color.Silver;
        public static Color COLOR_SUM_ROW_BACK = Color.LavenderBlush;

        public static int SPR_AGGREGATE_HEADER_HEIGHT = 30;
        public static int SPR_AGGREGATE_COLUMN_WIDTH = 90;

        public static Color COLOR_BORDER_LINE = Color.Gray;

        public static int PICTURE_DETAIL_COUNT = 10;

        #endregion

        #region 型

        /// <summary>
        /// Values start at 1, so default(入出金区分), which is 0, matches no named member and can mark
        /// an unset value.
        /// </summary>
        public enum 入出金区分 : int
        {
            入金 = 1,
            出金 = 2,
            残高 = 3,
        }

        public enum 出納ヘッダ種別 : int
        {
            購入 = 1,
            入出金 = 2,
            残高 = 3,
        }

        public enum 日付範囲 : int
        {
            本日 = 1,
            当月 = 2,
            当年 = 3,
            全期間 = 4,
            指定期間 = 5,
            最近30日 = 6,
        }

        public enum 残高管理 : int
        {
            /// <summary>
            /// Here 0 is a named member, so an unset 残高管理 reads as しない.
            /// </summary>
            しない = 0,
            する = 1,
        }

        public enum 画像検索条件 : int
        {
            画像あり = 1,
            画像なし = 2,
        }

        public enum 集計分類レベル : int
        {
            大分類 = 1,
            中分類 = 2,
            小分類 = 3,
        }

        public enum 集計単位 : int
        {
            月別 = 1,
            年別 = 2,
        }

        #endregion
    }
}
