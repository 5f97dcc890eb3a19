/*
 * Main finds the folder above the executable's folder and seeds SettingPath.ini there from its
 * _src copy if it is absent. It then reads System/Setting_Path through IniFileReader, defaulting
 * to RootPath\CommonFolder. Setting templates are copied into a TejCommonSetting subfolder only
 * when missing, and ProtocolDB.mdb is replaced.
 */
using System;
using System.IO;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace MovingINIFiles
{
	[StandardModule]
	internal sealed class MovingFilesModule
	{

		[STAThread]
		public static void Main()
		{
			try
			{
				object oPath = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
				// RootPath is the parent of the executable's folder, so C:\App\bin gives C:\App.
				string RootPath = Directory.GetParent(Conversions.ToString(oPath)).FullName;
				if (!File.Exists(RootPath + @"\SettingPath.ini"))
					File.Copy(Conversions.ToString(Operators.ConcatenateObject(oPath, @"\SettingPath_src.ini")), RootPath + @"\SettingPath.ini", true);
				object iniReader = new IniFileReader();
				// INIPath must be set before the read, because INIRead passes it to the API as the
				// file name.
				Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSet(iniReader, null, "INIPath", new object[] { RootPath + @"\SettingPath.ini" }, null, null);

				string SettingPath = Conversions.ToString(NewLateBinding.LateGet(iniReader, null, "iniread", new object[] { "System", "Setting_Path", RootPath + @"\CommonFolder" }, null, null, null));

				Console.WriteLine(Operators.ConcatenateObject("procect folder=", oPath));
				Console.WriteLine("Setting Path=" + SettingPath);

				// INIRead returns an empty string when the API copies no characters, and that
				// skips all copying.
				if (SettingPath.Length > 0)
				{
					Console.WriteLine("移動設定檔......");

					string ttg = SettingPath + @"\TejCommonSetting\";
					if (!My.MyProject.Computer.FileSystem.DirectoryExists(ttg))
					{
						My.MyProject.Computer.FileSystem.CreateDirectory(ttg);
					}

					if (!File.Exists(ttg + @"\CustomerSetting.ini"))
					{
						File.Copy(Conversions.ToString(Operators.ConcatenateObject(oPath, @"\CustomerSetting_src.ini")), ttg + @"\CustomerSetting.ini", true);
					}

					if (!File.Exists(ttg + @"\TEJSetting.ini"))
					{
						File.Copy(Conversions.ToString(Operators.ConcatenateObject(oPath, @"\TEJSetting_src.ini")), ttg + @"\TEJSetting.ini", true);
					}

					// Unlike the INI files, the database is overwritten on every run.
					File.Copy(Conversions.ToString(Operators.ConcatenateObject(oPath, @"\ProtocolDB_src.mdb")), SettingPath + @"\ProtocolDB.mdb", true);
				}
			}
			catch (Exception ex)
			{
				// Failures are only printed, and Main still returns normally.
				Console.WriteLine("Error: " + ex.Message);

			}
		}
	}
}
