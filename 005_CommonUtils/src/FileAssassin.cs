/*
 * Schedules a file's removal at the next Windows restart. Kill calls the Win32 MoveFileEx with a
 * null destination and the delay-until-reboot flag, which registers a pending delete instead of
 * removing the file now, so the file stays where it is until then.
 */
using System;
using System.Runtime.InteropServices;

namespace CommonUtils {
    public class FileAssassin {
        [Flags]
        private enum MoveFileFlags {
            MOVEFILE_REPLACE_EXISTING = 0x00000001,

            MOVEFILE_COPY_ALLOWED = 0x00000002,

            MOVEFILE_DELAY_UNTIL_REBOOT = 0x00000004,

            MOVEFILE_WRITE_THROUGH = 0x00000008,

            MOVEFILE_CREATE_HARDLINK = 0x00000010,

            MOVEFILE_FAIL_IF_NOT_TRACKABLE = 0x00000020
        }

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, MoveFileFlags dwFlags);

        public static void Kill(string fileName) {
            MoveFileEx(fileName, null, MoveFileFlags.MOVEFILE_DELAY_UNTIL_REBOOT);
        }
    }
}
