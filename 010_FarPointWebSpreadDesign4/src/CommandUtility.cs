using System;
using EnvDTE;
using System.Web.UI;
using System.Windows.Forms;

using Microsoft.Win32;

namespace FarPoint.Web.Spread.Design4
{
	/// <summary>
	/// The delegate for handling a command exception.
	/// </summary>
	/// <param name="cmdName">The command name.</param>
	/// <param name="ex">The error.</param>
	/// <returns>true to terminate the operation; otherwise, false.</returns>
	internal delegate bool CommandErrorHandler(string cmdName, Exception ex);
}
