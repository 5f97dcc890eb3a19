using System;

namespace BRASATEC.Desktop.WinForms.Mbc.App
{
	/// <summary>
	/// Starts the choice-study program; a project file given on the command line is opened.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			new MbcApplication().Run(args);
		}
	}
}
