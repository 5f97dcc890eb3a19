using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CommonUtils {
    public class FileKiller {
        /// <summary>
        /// Values mirror the Win32 MOVEFILE_* constants and are passed to MoveFileEx as they are,
        /// so they must not be renumbered.
        /// </summary>
        [Flags]
        private enum MoveFileFlags {
            MOVEFILE_REPLACE_EXISTING = 0x00000001,

            MOVEFILE_COPY_ALLOWED = 0x00000002,

            MOVEFILE_DELAY_UNTIL_REBOOT = 0x00000004,

            MOVEFILE_WRITE_THROUGH = 0x00000008,

            MOVEFILE_CREATE_HARDLINK = 0x00000010,

            MOVEFILE_FAIL_IF_NOT_TRACKABLE = 0x00000020
        }

        private static StreamWriter _sw;

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, MoveFileFlags dwFlags);

        public static void Kill(string file) {
            Delete(file);
        }

        private static void Delete(string fileName) {
            // Enum.GetNames returns each flag name once. Each name is parsed back and passed on
            // its own, never combined with another.
            // The first flag that moves the file ends the loop: later flags are not tried on a file
            // already gone (a move delayed until reboot would act on whatever then has its name).
            foreach (string nextName in Enum.GetNames(typeof(MoveFileFlags))) {
                // Reads Temp from the machine environment, not the user's. If it is unset this is
                // null, and Path.Combine throws ArgumentNullException.
                string tempDir = System.Environment.GetEnvironmentVariable("Temp", EnvironmentVariableTarget.Machine);
                bool flag = MoveFileEx(fileName, Path.Combine(tempDir, Path.GetFileName(fileName)), (MoveFileFlags) Enum.Parse(typeof(MoveFileFlags), nextName));
                MessageBox.Show($"{nextName} success : {flag} ");
                if (flag)
                    break;
            }
        }

        private static void Write() {
            _sw.WriteLine("Text");
        }
    }
}
