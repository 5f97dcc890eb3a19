using System;
using System.Windows.Forms;

namespace UsC_TBatch
{
    static class Program
    {
        /// <summary>
        /// Takes the root folder holding UsC as the first argument (the current folder when none is given).
        /// The form is not shown when that folder has no UsC folder.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            var form = new frmMain(args.Length > 0 ? args[0] : Environment.CurrentDirectory);
            if (form.Aborted)
            {
                return;
            }
            Application.Run(form);
        }
    }
}
