using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// File, folder, log and cell-address helpers.
    /// </summary>
    public static class HTKKFile
    {
        private static readonly object logLock = new object();
        private static readonly Random random = new Random();

        /// <summary>
        /// Writes an error to the day's log under HTKKConfig.LOGFILES. Logging never throws.
        /// </summary>
        public static void Log(string method, Exception ex)
        {
            WriteLog("HTKK_" + DateTime.Now.ToString("yyyyMMdd") + ".log", method + ": " + ex);
        }

        /// <summary>
        /// Writes a progress line to the day's run log.
        /// </summary>
        public static void LogRun(string method, string message)
        {
            WriteLog("Run_" + DateTime.Now.ToString("yyyyMMdd") + ".log", method + ": " + message);
        }

        private static void WriteLog(string fileName, string text)
        {
            try
            {
                lock (logLock)
                {
                    Directory.CreateDirectory(HTKKConfig.LOGFILES);
                    File.AppendAllText(Path.Combine(HTKKConfig.LOGFILES, fileName),
                        DateTime.Now.ToString("HH:mm:ss") + " " + text + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Column letters to a 1-based column number: "A" is 1, "Z" 26, "AA" 27.
        /// </summary>
        public static int ColumnLettersToIndex(string letters)
        {
            int index = 0;
            foreach (char c in letters.Trim().ToUpperInvariant())
                index = index * 26 + (c - 'A' + 1);
            return index;
        }

        /// <summary>
        /// A 1-based column number to its letters: 1 is "A", 27 "AA".
        /// </summary>
        public static string ColumnIndexToLetters(int index)
        {
            string letters = "";
            while (index > 0)
            {
                int rest = (index - 1) % 26;
                letters = (char)('A' + rest) + letters;
                index = (index - 1) / 26;
            }
            return letters;
        }

        /// <summary>
        /// Appends text to a file in the folder, creating both when missing.
        /// </summary>
        public static void saveFile(string folder, string fileName, string content)
        {
            Directory.CreateDirectory(folder);
            File.AppendAllText(Path.Combine(folder, fileName), content + Environment.NewLine, Encoding.UTF8);
        }

        public static void DeleteFile(string fileName)
        {
            if (File.Exists(fileName))
                File.Delete(fileName);
        }

        public static void Create_Folder(string folder)
        {
            Directory.CreateDirectory(folder);
        }

        public static void Delete_Folder(string folder)
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        public static string LoadFile(string fileName)
        {
            return File.ReadAllText(fileName, Encoding.UTF8);
        }

        /// <summary>
        /// True when another program holds the file open (or it cannot be opened at all).
        /// </summary>
        public static bool IsFileLocked(FileInfo file)
        {
            try
            {
                using (FileStream stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
                {
                }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// A random code of digits and capital letters, e.g. for a session mark.
        /// </summary>
        public static string GetSession(int length)
        {
            const string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            StringBuilder sb = new StringBuilder();
            lock (random)
            {
                for (int i = 0; i < length; i++)
                    sb.Append(chars[random.Next(chars.Length)]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The text repeated the given number of times: ("0", 3) gives "000".
        /// </summary>
        public static string GetStrByLengh(string text, int count)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < count; i++)
                sb.Append(text);
            return sb.ToString();
        }

        public static void AddOrUpdateDicStr(Dictionary<string, string> dic, string key, string value)
        {
            dic[key] = value;
        }
    }
}
