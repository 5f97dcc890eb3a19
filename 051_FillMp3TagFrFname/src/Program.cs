using System;
using System.Windows.Forms;

namespace FillMp3TagFrFname
{
    static class Program
    {
        /// <summary>
        /// Opens the main form; the folder to read is chosen in it.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmMain());
        }
    }
}
