/*
 * Keeps environment settings in static properties that the static constructor fills before Env is
 * first used: an image storage directory, a Temp folder beside the running assembly, a temp image
 * file name, a notification mail address, and a set of column title strings. The properties are
 * plain get/set wrappers with no checks, so any caller can replace a value for the rest of the
 * process. Title is a mutable struct held in a static field, and it is filled by calling
 * Initialize on that field.
 */
using System.IO;
using System.Reflection;
using Microsoft.VisualBasic.ApplicationServices;

namespace AccountManager
{
    /// <summary>
    /// 環境設定関数
    /// </summary>
    public class Env
    {
        /// <summary>
        /// 画像格納先ディレクトリ
        /// </summary>
        private static string _ImageDirectory;

        /// <summary>
        /// 一時格納ディレクトリ
        /// </summary>
        private static string _TempDirectory;

        /// <summary>
        /// 一時格納ファイル
        /// </summary>
        private static string _TempImageFile;

        /// <summary>
        /// 通知先メールアドレス
        /// </summary>
        private static string _MailAddress;


        /// <summary>
        /// 画像格納先ディレクトリ
        /// </summary>
        public static string ImageDirectory
        {
            get
            {
                return _ImageDirectory;
            }
            set
            {
                _ImageDirectory = value;
            }
        }

        /// <summary>
        /// 一時格納ディレクトリ
        /// </summary>
        public static string TempDirectory
        {
            get
            {
                return _TempDirectory;
            }
            set
            {
                _TempDirectory = value;
            }
        }

        /// <summary>
        /// 一時格納ファイル
        /// </summary>
        public static string TempImageFile
        {
            get
            {
                return _TempImageFile;
            }
            set
            {
                _TempImageFile = value;
            }
        }

        /// <summary>
        /// 通知先メールアドレス
        /// </summary>
        public static string MailAddress
        {
            get
            {
                return _MailAddress;
            }
            set
            {
                _MailAddress = value;
            }
        }


        public struct タイトルレイアウト
        {
            public string C001_店舗名;
            public string C002_品名;
            public string C003_単価;
            public string C004_金額;
            public string C005_数量;
            public string C006_消費税;
            public string C007_税込金額;
            public string C008_支払方法;
            public string C009_支払先;
            public string C010_摘要;


            /// <summary>
            /// Sets all ten titles; because the struct is a value type, calling this on a copy
            /// would leave Env.Title unchanged.
            /// </summary>
            public void Initialize()
            {
                C001_店舗名 = "店舗名";
                C002_品名 = "品名";
                C003_単価 = "単価";
                C004_金額 = "金額";
                C005_数量 = "数量";
                C006_消費税 = "消費税";
                C007_税込金額 = "税込金額";
                C008_支払方法 = "支払方法";
                C009_支払先 = "支払先";
                C010_摘要 = "摘要";
            }

        }
        /// <summary>
        /// A public field, not a property, so callers can change a single title in place, e.g.
        /// Env.Title.C002_品名 = "...".
        /// </summary>
        public static タイトルレイアウト Title;

        /// <summary>
        /// Runs once, before the first access to any static member of Env.
        /// </summary>
        static Env()
        {
            ImageDirectory = "D:\\Doc\\07_買い物関係\\05_システム画像";
            // When GetEntryAssembly returns null, the executing assembly's folder is used instead;
            // this line only builds the path and does not create the directory.
            TempDirectory = Path.Combine(new AssemblyInfo(Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).DirectoryPath, "Temp");
            // Holds a file name only, with no directory part.
            TempImageFile = "Temp.jpg";
            MailAddress = "notify@mail.example";

            // Without this call every Title field would stay null, the struct's default.
            Title.Initialize();

        }

    }
}
