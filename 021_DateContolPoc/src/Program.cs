using System;
using System.Windows.Forms;

namespace DateContolPoc
{
	static class Program
	{
		/// <summary>
		/// Opens the form holding the date control.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new Form1());
		}
	}
}
