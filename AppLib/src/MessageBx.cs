/*
 * Wraps MessageBox.Show with the product name as caption and one method per icon, formatting the
 * text with optional arguments. Each method returns the button the user pressed.
 */
using System.Windows.Forms;

namespace AppLib
{
    /// <summary>
    /// メッセージボックス。タイトルはアプリケーション名、本文は Format の {0}... に引数を埋め込んだものです。
    /// </summary>
    public class MessageBx
    {
        /// <summary>
        /// Formats only when arguments are given, so a message with literal braces and no arguments
        /// is shown unchanged.
        /// </summary>
        private static string Text(string Format, object[] Args)
        {
            return Args == null || Args.Length == 0 ? Format : string.Format(Format, Args);
        }

        // 情報
        public static DialogResult ShowInfomation(string Format, params object[] Args)
        {
            return MessageBox.Show(Text(Format, Args), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // 警告（入力不足など）
        public static DialogResult ShowWarning(string Format, params object[] Args)
        {
            return MessageBox.Show(Text(Format, Args), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        // エラー
        public static DialogResult ShowExclamation(string Format, params object[] Args)
        {
            return MessageBox.Show(Text(Format, Args), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        // 確認（はい／いいえ）
        public static DialogResult ShowQuestion(string Format, params object[] Args)
        {
            // The second button (No) is the default, so pressing Enter does not confirm.
            return MessageBox.Show(Text(Format, Args), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
        }
    }
}
