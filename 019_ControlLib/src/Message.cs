/*
 * Fixed message texts grouped as log, warning and fatal entries. The {0} in some entries is a
 * placeholder for a format argument.
 */
namespace ControlLib
{
    public class Message
    {
        // Log
        public const string Log001 = "処理開始";
        public const string Log002 = "処理終了";
        // Warning
        public const string Warning001 = "既に起動しています。";
        /// <summary>
        /// The same text that ControlUtil.ValidateRequired passes to MessageBx with the item name
        /// as {0}.
        /// </summary>
        public const string Warning002 = "{0}を入力して下さい。";
        public const string Warning003 = "{0}を選択して下さい。";
        // Fatal
        public const string Fatal001 = "予期せぬエラーが発生した為、プログラムを終了します。";
        public const string Fatal002 = "{0}に失敗しました。";
        public const string Fatal003 = "設定値の取得に失敗しました。";
        public const string Fatal004 = "設定値の保存に失敗しました。";

        public const string Fatal005 = "リスト初期化に失敗しました。";
    }
}
