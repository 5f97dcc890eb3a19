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
            Application.SetHighDpiMode(HighDpiMode.SystemAware);
        }
    }
}
