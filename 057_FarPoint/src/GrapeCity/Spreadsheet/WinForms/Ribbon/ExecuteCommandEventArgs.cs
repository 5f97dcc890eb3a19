// Stand-in: part of the designer program's ribbon, which no part holds (see SpreadDesignerRibbon).
using System;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	/// <summary>
	/// A ribbon command about to run; a handler that sets <see cref="Handled"/> stops the
	/// designer's own action.
	/// </summary>
	public class ExecuteCommandEventArgs : EventArgs
	{
		private readonly string commandName;

		public ExecuteCommandEventArgs(string commandName)
		{
			this.commandName = commandName;
		}

		public string CommandName
		{
			get { return this.commandName; }
		}

		public bool Handled { get; set; }
	}
}
