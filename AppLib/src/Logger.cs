/*
 * Appends lines to a log file per day in the LogPath folder, creating the folder when it is
 * missing, and puts the date and time in front of each line. A static lock serialises writers
 * within the process. Any exception is swallowed, so logging never interrupts the caller.
 */
using System;
using System.IO;

namespace AppLib
{
    /// <summary>
    /// 処理ログ。一日一ファイル（yyyyMMdd.log）に、日時付きで一行ずつ追記します。
    /// </summary>
    public class Logger
    {
        private static string _LogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");

        private static readonly object _Lock = new object();

        /// <summary>
        /// ログ出力先フォルダ。設定されるまではプログラムのフォルダの Log に出力します。
        /// </summary>
        public static string LogPath
        {
            get { return _LogPath; }
            set { _LogPath = value; }
        }

        /// <summary>
        /// ログを出力します。引数があれば Format の {0}... に埋め込みます。
        /// ログが書けなくても処理は止めません。
        /// </summary>
        public static void WriteLog(string Format, params object[] Args)
        {
            try
            {
                // With no arguments the format is written as is, so a plain message containing
                // braces does not make string.Format throw.
                string text = Args == null || Args.Length == 0 ? Format : string.Format(Format, Args);
                lock (_Lock)
                {
                    if (!Directory.Exists(LogPath))
                    {
                        Directory.CreateDirectory(LogPath);
                    }
                    // The file name comes from the current date, so writes move to a new file when
                    // the day changes.
                    string file = Path.Combine(LogPath, DateTime.Now.ToString("yyyyMMdd") + ".log");
                    File.AppendAllText(file, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " " + text + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
