/*
 * Holds application-wide display settings in one static struct, Setting. The static constructor
 * fills it with defaults before any member of Env is first used. Each font entry is a three-item
 * string array that ControlUtil.SetFont reads as family, size and style.
 */
namespace ControlLib
{
    public class Env
    {
        /// <summary>
        /// Setting is a field, not a property, so Setting.Initialize() and later member assignments
        /// change the stored value itself rather than a copy.
        /// </summary>
        public static 環境設定レイアウト Setting;

        public struct 環境設定レイアウト
        {
            public フォントレイアウト Font;

            //* 002
            public int C002_データ同時スクロール;

            //* 105
            public 色レイアウト C105_色;

            public void Initialize()
            {
                // Each array is {family, point size, FontStyle as integer}; "0" is
                // FontStyle.Regular.
                Font.通常 = new string[] { "Yu Gothic UI", "9", 0.ToString() };
                Font.サジェストリスト = new string[] { "Yu Gothic UI", "10", 0.ToString() };
                Font.スプレッドデータ = new string[] { "Yu Gothic UI", "9", 0.ToString() };
                Font.スプレッド列ヘッダ = new string[] { "Yu Gothic UI", "9", 0.ToString() };
                Font.スプレッド行ヘッダ = new string[] { "Yu Gothic UI", "9", 0.ToString() };

                Font.C002_ステータスバー = new string[] { "ＭＳ ゴシック", "10", 0.ToString() };
                Font.C102_スプレッド等幅データ = new string[] { "BIZ UDゴシック", "10", 0.ToString() };

                //* 002
                C002_データ同時スクロール = 0;

                //* 105
                C105_色.C001_検索ボタン背景色 = System.Drawing.Color.Aqua.ToArgb();
            }
        }

        public struct フォントレイアウト
        {
            public string[] 通常;
            public string[] サジェストリスト;
            public string[] スプレッドデータ;
            public string[] スプレッド列ヘッダ;
            public string[] スプレッド行ヘッダ;

            //* 002
            public string[] C002_ステータスバー;

            //* 102
            public string[] C102_スプレッド等幅データ;
        }

        //* 105
        public struct 色レイアウト
        {
            public int C001_検索ボタン背景色;
        }

        /// <summary>
        /// Runs once before Env is first used, so Setting is filled when SpreadUtil first reads its
        /// fonts.
        /// </summary>
        static Env()
        {
            Setting.Initialize();
        }
    }
}
