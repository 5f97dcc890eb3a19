using System;
using System.IO;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public static class Program
    {
        /// <summary>
        /// Starts the main window from the Project folder, which the form catalogue and the
        /// messages are read relative to. An argument logs in that tax code at once.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Directory.CreateDirectory(HTKKConfig.PROJECT);
            Directory.SetCurrentDirectory(HTKKConfig.PROJECT);
            frmHTKKSystems main = new frmHTKKSystems();
            if (args.Length > 0)
                main.OpenTaxpayer(args[0]);
            Application.Run(main);
        }
    }
}
