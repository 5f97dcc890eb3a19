using System.Windows.Forms;

namespace spreadsheet_pivot_tables
{
    static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            // These settings must run before any window is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // No SetHighDpiMode on .NET Framework 4.8: the process keeps its default DPI mode.
        }
    }
}
