using Microsoft.VisualBasic.CompilerServices;

namespace MovingINIFiles.My
{
	/// <summary>
	/// The My module the Visual Basic compiler generates; only the member the program calls.
	/// </summary>
	[StandardModule]
	internal sealed class MyProject
	{
		private static MyComputer _computer;

		internal static MyComputer Computer
		{
			get
			{
				if (_computer == null)
					_computer = new MyComputer();
				return _computer;
			}
		}
	}
}
