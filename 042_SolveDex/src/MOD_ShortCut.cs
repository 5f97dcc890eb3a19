/*
 * Creates a Windows .lnk shortcut named shortcutName in creationDir through the Windows Script
 * Host COM objects, creating the folder first if it does not exist. It sets the target, working
 * folder and icon, and returns false on any exception.
 */
using System;
using System.IO;
using System.Text;
using IWshRuntimeLibrary;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace SolveDex
{
	internal static class MOD_ShortCut
	{
		public static bool CreateShortCut(string shortcutName, string creationDir, string targetFullpath, string workingDir, string iconFile, int iconNumber)
		{
			bool result = default(bool);
			IWshShortcut link;
			try
			{
				WshShell shell;
				if (!Directory.Exists(creationDir))
				{
					Directory.CreateDirectory(creationDir);
				}
				shell = new WshShellClass();
				link = (IWshShortcut) (shell.CreateShortcut(new StringBuilder().Append(creationDir).Append("\\").Append(shortcutName).Append(".lnk").ToString()));
				link.TargetPath = targetFullpath;
				link.WindowStyle = 1;
				link.Description = shortcutName;
				link.WorkingDirectory = workingDir;
				// The icon location is the file, a comma and the icon index, for example "app.exe,
				// 0".
				link.IconLocation = new StringBuilder().Append(iconFile).Append(", ").Append(Conversions.ToString(iconNumber)).ToString();
				link.Save();
				shell = null;
				result = true;
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				System.Exception Ex = ex;
				result = false;
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			return result;
		}
	}
}
