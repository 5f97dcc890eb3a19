using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.CompilerServices;

namespace Rose.Net.My
{
	/// <summary>
	/// The My module the Visual Basic compiler generates; only the member the settings class calls.
	/// </summary>
	[StandardModule]
	internal sealed class MyProject
	{
		private static MyApplication _application;

		internal static MyApplication Application
		{
			get
			{
				if (_application == null)
					_application = new MyApplication();
				return _application;
			}
		}
	}

	internal class MyApplication : WindowsFormsApplicationBase
	{
	}
}
