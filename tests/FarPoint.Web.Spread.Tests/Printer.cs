using System.Diagnostics;
using System.Drawing.Printing;

namespace FarPoint.Web.Spread.Tests
{
    /// <summary>
    /// The grid's PDF export lays out pages through System.Drawing's page settings, which Mono reads from a CUPS
    /// printer: when none is installed, CUPS (Debian cups-daemon, cups-client) is started with a printer that writes
    /// to /dev/null and made the default one.
    /// </summary>
    internal static class Printer
    {
        public static void Ensure()
        {
            if (PrinterSettings.InstalledPrinters.Count > 0)
            {
                return;
            }
            Run("/bin/sh", "-c \"pgrep -x cupsd >/dev/null || /usr/sbin/cupsd; sleep 1; " +
                "lpadmin -p WebGridPdf -E -v file:///dev/null -m raw; lpadmin -d WebGridPdf\"");
        }

        private static void Run(string file, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
            }
        }
    }
}
