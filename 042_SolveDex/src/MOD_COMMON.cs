/*
 * Shared helpers: a timestamp string, a folder creator that ignores errors, a save dialog
 * returning an .XLS path, a converter that spells an amount in Korean number words, and a wait
 * loop that keeps processing window messages.
 */
namespace SolveDex
{
	using System;
	using Microsoft.VisualBasic;
	using Microsoft.VisualBasic.CompilerServices;
	using System.Windows.Forms;
	
	[StandardModule()]
	internal sealed class MOD_COMMON
	{
		
		/// <summary>
		/// The millisecond is appended without zero padding, so the result runs 15 to 17
		/// characters; 5 ms adds just "5".
		/// </summary>
		public static string NowTimeMili()
		{
			string T_RETURN = Strings.Format(DateAndTime.Now, "yyyyMMddHHmmss");
			T_RETURN = T_RETURN + Conversions.ToString(DateAndTime.Now.Millisecond);
			return T_RETURN;
		}
		
		public static int POPUP(string tTITLE, string tMENU)
		{
			return 0;
		}
		
		public static void MakeFolderJoin(string tPATH)
		{
			ProjectData.ClearProjectError();
			try
			{
				System.IO.Directory.CreateDirectory(tPATH);
			}
			catch (Exception exc)
			{
				ProjectData.SetProjectError(exc);
				ProjectData.ClearProjectError();
			}
		}
		
		/// <summary>
		/// On OK, the whole path is uppercased, every ".XLS" removed and one appended, so
		/// "report.xls" ends as "REPORT.XLS"; Cancel returns an empty string.
		/// </summary>
		public static string SaveExcelFile(string tDefFileName)
		{
			SaveFileDialog oDlg = new SaveFileDialog();
			MakeFolderJoin("c:\\ExcelOut");
			oDlg.InitialDirectory = "c:\\ExcelOut";
			oDlg.FileName = tDefFileName;
			oDlg.Filter = "Excel files (*.XLS)|*.XLS";
			oDlg.FilterIndex = 1;
			oDlg.RestoreDirectory = true;
			
			if (oDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				return Strings.Replace(Strings.UCase(oDlg.FileName), ".XLS", "") + ".XLS";
			else
			{
				return "";
			}
			
		}
		
		public static string CHAN_HAN(double AMT)
		{
			//변환단위 설정
			string[] arrNumber = new string[10];
			string[] arrSu = new string[10];
			arrNumber[0] = "";
			arrNumber[8] = "억";
			arrNumber[4] = "만";
			arrSu[0] = "";
			//
			//변수선언
			int LenChar = 0;
			int I = 0;
			int J = 0;
			int SU = 0;
			int ENO = 0;
			string RETURN_TEXT = "";
			string KOR_WORD = "";
			int SCNT = 0;
			
			//금액변환
			arrNumber[9] = "십";
			arrNumber[7] = "천";
			arrNumber[6] = "백";
			arrNumber[3] = "천";
			arrNumber[5] = "십";
			arrNumber[2] = "백";
			arrNumber[1] = "십";
			arrSu[9] = "구";
			arrSu[8] = "팔";
			arrSu[7] = "칠";
			arrSu[6] = "육";
			arrSu[5] = "오";
			arrSu[4] = "사";
			arrSu[3] = "삼";
			arrSu[2] = "이";
			arrSu[1] = "일";
			RETURN_TEXT = "";
			KOR_WORD = Conversions.ToString(AMT);
			LenChar = Strings.Len(KOR_WORD);
			ENO = LenChar;
			for (I = ENO; I >= 1; I = checked(I + -1))
			{
				J = checked(J + 1);
				SU = (int) Math.Round(Conversion.Val(Strings.Mid(KOR_WORD, J, 1)));
				if (SU != 0)
					RETURN_TEXT = RETURN_TEXT + arrSu[SU] + arrNumber[checked(I - 1)];
				else
				{
					//일단위가 영이면 급수단위로
					if (I == 5 | I == 9)
					{
						// A zero in the 만 or 억 place still emits its unit while SCNT, the
						// never-reset count of zeros in other places, is below 3.
						if (SCNT < 3)
							RETURN_TEXT = RETURN_TEXT + arrSu[SU] + arrNumber[checked(I - 1)];
						else
						{
							RETURN_TEXT = RETURN_TEXT + arrSu[SU] + arrNumber[0];
						}
					}
					else
					{
						SCNT = checked(SCNT + 1);
					}
				}
			}
			
			RETURN_TEXT = "일금" + RETURN_TEXT + "원정";
			
			return RETURN_TEXT;
		}
		
		
		/// <summary>
		/// Waits fTime seconds against Timer, which counts seconds since midnight, calling DoEvents
		/// on each pass; it returns at once if Timer reads below 2.
		/// </summary>
		public static void Delay(float fTime)
		{
			float StartTime = (float) DateAndTime.Timer;
			while (DateAndTime.Timer < StartTime + fTime)
			{
				if (DateAndTime.Timer < 2d)
					return;
				My.MyProject.Application.DoEvents();
			}
		}
	}
}
