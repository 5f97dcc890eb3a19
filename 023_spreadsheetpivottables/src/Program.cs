/*
 * The entry point applies the visual-style settings, then runs the pivot form until it closes.
 */
using System;
using System.Windows.Forms;

namespace spreadsheet_pivot_tables
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            ApplicationConfiguration.Initialize();
            Application.Run(new Form1());
        }
    }
}
