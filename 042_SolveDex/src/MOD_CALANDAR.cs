/*
 * Builds a six-row, seven-column month grid in shared static arrays, with column 0 as Sunday.
 * CC_SetCAL stores the year and month, finds the weekday of the month's 1st from a leap-year
 * count, blanks the grids, back-fills the first row with the previous month's last days via
 * FunPrevDate, then fills the remaining cells with consecutive dates via FunNextDate, running into
 * the next month. Dates pass between these steps as yyyyMMdd strings; each cell gets a label, a
 * yyyy-MM-dd string and separate year, month and day parts. CC_CAL_CHECK, CC_CAL_PCNT and
 * CC_CAL_OCNT are not written here.
 */
namespace SolveDex
{
	using System;
	using Microsoft.VisualBasic;
	using Microsoft.VisualBasic.CompilerServices;
	
	[StandardModule()]
	internal sealed class MOD_CALANDAR
	{
		public static int CC_YEAR;
		public static int CC_MONTH;
		public static short CC_CAL_WEEK;
		public static string[,] CC_CAL = new string[6, 7];
		public static string[,] CC_CAL_CHECK = new string[6, 7];
		public static string[,] CC_CAL_DATE = new string[6, 7];
		public static string[,] CC_CAL_YEAR = new string[6, 7];
		public static string[,] CC_CAL_MON = new string[6, 7];
		public static string[,] CC_CAL_DAY = new string[6, 7];
		public static short[,] CC_CAL_PCNT = new short[6, 7];
		public static short[,] CC_CAL_OCNT = new short[6, 7];
		
		public static void CC_SetCAL(int tYear, int tMONTH)
		{
			int CC_DAY;
			int FIRST_WEEK_DAY;
			int FIRST_DAY_NUM;
			int CAL_WEEK;
			int ROW;
			int COLUMN;
			string SetDate = "";
			CC_YEAR = tYear;
			CC_MONTH = tMONTH;
			
			// With Y = year - 1, Y + Y/4 - Y/100 + Y/400 taken mod 7 gives the weekday of January
			// 1, 0 for Monday through 6 for Sunday. For 2024: 2023 + 505 - 20 + 5 = 2513, and 2513
			// % 7 = 0, Monday.
			int YEAR_INNER = CC_YEAR - 1;
			FIRST_DAY_NUM = (int) Math.Round(Math.Round(YEAR_INNER + Conversion.Int(checked(YEAR_INNER / 4d)) - Conversion.Int(checked(YEAR_INNER / 100d)) + Conversion.Int(checked(YEAR_INNER / 400d))));
			FIRST_WEEK_DAY = checked(FIRST_DAY_NUM % 7);
			
			// CAL_WEEK is the column of day 1, with Sunday given as 7. March 2024: 60 days precede
			// it, 60 % 7 = 4, (0 + 4) % 7 + 1 = 5, so March 1 lands in column 5, Friday.
			CC_DAY = AllDaysOfBeforeMonth(CC_YEAR, CC_MONTH) % 7;
			CAL_WEEK = checked((FIRST_WEEK_DAY + CC_DAY) % 7 + 1);
			COLUMN = 0;
			ROW = 0;
			
			// Every cell is cleared first so values from an earlier month cannot remain.
			do
			{
				COLUMN = 0;
				do
				{
					CC_CAL[ROW, COLUMN] = "";
					CC_CAL_DATE[ROW, COLUMN] = "";
					CC_CAL_YEAR[ROW, COLUMN] = "";
					CC_CAL_MON[ROW, COLUMN] = "";
					CC_CAL_DAY[ROW, COLUMN] = "";
					COLUMN = checked(COLUMN + 1);
				} while (COLUMN <= 6);
				ROW = checked(ROW + 1);
			} while (ROW <= 5);
			
			//이전달 다 미리 채우기
			if (CAL_WEEK < 7)
			{
				SetDate = Conversions.ToString(CC_YEAR) + Strings.Format(CC_MONTH, "00") + "01";
				// Walks backwards from the 1st, so column CAL_WEEK - 1 gets the previous month's
				// last day; for March 2024, columns 4 down to 0 get February 29 down to 25. A
				// CAL_WEEK of 7 skips this, since the month starts in column 0.
				for (COLUMN = checked(CAL_WEEK - 1); COLUMN >= 0; COLUMN = checked(COLUMN + -1))
				{
					SetDate = FunPrevDate(SetDate);
					CC_CAL[0, COLUMN] = Strings.Mid(SetDate, 5, 2) + "월 " + Strings.Mid(SetDate, 7, 2) + "일";
					CC_CAL_DATE[0, COLUMN] = Strings.Mid(SetDate, 1, 4) + "-" + Strings.Mid(SetDate, 5, 2) + "-" + Strings.Mid(SetDate, 7, 2);
					CC_CAL_YEAR[0, COLUMN] = Strings.Mid(SetDate, 1, 4);
					CC_CAL_MON[0, COLUMN] = Strings.Mid(SetDate, 5, 2);
					CC_CAL_DAY[0, COLUMN] = Strings.Mid(SetDate, 7, 2);
				}
			}
			//그달 채우기
			
			SetDate = Conversions.ToString(CC_YEAR) + Strings.Format(CC_MONTH, "00") + "01";
			for (ROW = 0; ROW <= 5; ROW = checked(ROW + 1))
			{
				if (ROW == 0)
				{
					// A Sunday start is remapped from 7 to column 0 so row 0 fills from its first
					// cell.
					if (CAL_WEEK == 7)
						CAL_WEEK = 0;
					for (COLUMN = CAL_WEEK; COLUMN <= 6; COLUMN = checked(COLUMN + 1))
					{
						CC_CAL[ROW, COLUMN] = Strings.Mid(SetDate, 5, 2) + "월 " + Strings.Mid(SetDate, 7, 2) + "일";
						CC_CAL_DATE[ROW, COLUMN] = Strings.Mid(SetDate, 1, 4) + "-" + Strings.Mid(SetDate, 5, 2) + "-" + Strings.Mid(SetDate, 7, 2);
						CC_CAL_YEAR[ROW, COLUMN] = Strings.Mid(SetDate, 1, 4);
						CC_CAL_MON[ROW, COLUMN] = Strings.Mid(SetDate, 5, 2);
						CC_CAL_DAY[ROW, COLUMN] = Strings.Mid(SetDate, 7, 2);
						SetDate = FunNextDate(SetDate);
					}
				}
				else
				{
					// Later rows continue from where row 0 stopped, so cells past the month's last
					// day hold next-month dates.
					COLUMN = 0;
					do
					{
						CC_CAL[ROW, COLUMN] = Strings.Mid(SetDate, 5, 2) + "월 " + Strings.Mid(SetDate, 7, 2) + "일";
						CC_CAL_DATE[ROW, COLUMN] = SetDate;
						CC_CAL_DATE[ROW, COLUMN] = Strings.Mid(SetDate, 1, 4) + "-" + Strings.Mid(SetDate, 5, 2) + "-" + Strings.Mid(SetDate, 7, 2);
						CC_CAL_YEAR[ROW, COLUMN] = Strings.Mid(SetDate, 1, 4);
						CC_CAL_MON[ROW, COLUMN] = Strings.Mid(SetDate, 5, 2);
						CC_CAL_DAY[ROW, COLUMN] = Strings.Mid(SetDate, 7, 2);
						SetDate = FunNextDate(SetDate);
						COLUMN = checked(COLUMN + 1);
					} while (COLUMN <= 6);
				}
			}
			
		}
		
		/// <summary>
		/// Strings not exactly eight characters come back unchanged. Otherwise the day advances,
		/// rolling to the 1st of the next month and past December into the next year: 20241231
		/// becomes 20250101.
		/// </summary>
		public static string FunNextDate(string tDATE)
		{
			int aYEAR;
			int aMON;
			int aDAY;
			int aDAYS;
			int NYEAR;
			int NMON;
			int NDAY;
			if (!(Strings.Len(tDATE) == 8))
				return tDATE;
			
			aYEAR = (int) Math.Round(Conversion.Val(Strings.Left(tDATE, 4)));
			aMON = (int) Math.Round(Conversion.Val(Strings.Mid(tDATE, 5, 2)));
			aDAY = (int) Math.Round(Conversion.Val(Strings.Right(tDATE, 2)));
			
			aDAYS = DaysOfMonth(aYEAR, aMON);
			
			NDAY = checked(aDAY + 1);
			NYEAR = aYEAR;
			NMON = aMON;
			if (NDAY > aDAYS)
			{
				NDAY = 1;
				NMON = checked(aMON + 1);
				if (NMON > 12)
				{
					NMON = 1;
					NYEAR = checked(aYEAR + 1);
				}
			}
			
			return Strings.Format(NYEAR, "0000") + Strings.Format(NMON, "00") + Strings.Format(NDAY, "00");
		}
		
		/// <summary>
		/// Stepping back from day 1 gives the last day of the previous month, wrapping January into
		/// December of the prior year: 20240301 becomes 20240229.
		/// </summary>
		public static string FunPrevDate(string tDATE)
		{
			int aYEAR;
			int aMON;
			int aDAY;
			int aDAYS;
			int NYEAR;
			int NMON;
			int NDAY;
			if (!(Strings.Len(tDATE) == 8))
				return tDATE;
			
			aYEAR = (int) Math.Round(Conversion.Val(Strings.Left(tDATE, 4)));
			aMON = (int) Math.Round(Conversion.Val(Strings.Mid(tDATE, 5, 2)));
			aDAY = (int) Math.Round(Conversion.Val(Strings.Right(tDATE, 2)));
			
			aDAYS = DaysOfMonth(aYEAR, aMON);
			
			NDAY = checked(aDAY - 1);
			NYEAR = aYEAR;
			NMON = aMON;
			if (NDAY < 1)
			{
				NMON = checked(NMON - 1);
				if (NMON < 1)
				{
					NMON = 12;
					NYEAR = checked(NYEAR - 1);
				}
				NDAY = DaysOfMonth(NYEAR, NMON);
			}
			
			return Strings.Format(NYEAR, "0000") + Strings.Format(NMON, "00") + Strings.Format(NDAY, "00");
		}
		
		/// <summary>
		/// Month numbers outside 1–12 match no case and return 0.
		/// </summary>
		public static int DaysOfMonth(int tYear, int tMON)
		{
			int DaysOfMonth = default(int);
			switch (tMON)
			{
				case 1:
				case 3:
				case 5:
				case 7:
				case 8:
				case 10:
				case 12:
					DaysOfMonth = 31;
					break;
				case 4:
				case 6:
				case 9:
				case 11:
					DaysOfMonth = 30;
					break;
				case 2:
					DaysOfMonth = DaysOfFeb(tYear);
					break;
			}
			return DaysOfMonth;
		}
		
		/// <summary>
		/// Each test overrides the one before: 2024 gives 29, 1900 gives 28, 2000 gives 29.
		/// </summary>
		public static int DaysOfFeb(int tYear)
		{
			int DaysOfFeb;
			DaysOfFeb = 28;
			if (tYear % 4 == 0)
				DaysOfFeb = 29;
			if (tYear % 100 == 0)
				DaysOfFeb = 28;
			if (tYear % 400 == 0)
				DaysOfFeb = 29;
			return DaysOfFeb;
		}
		
		/// <summary>
		/// Returns the days before the 1st of tMonth, adding February's length from March on;
		/// January and months outside 1–12 give 0. The terms are listed out of calendar order but
		/// total correctly, e.g. June is 123 plus February.
		/// </summary>
		public static int AllDaysOfBeforeMonth(int tYear, int tMonth)
		{
			int AllDaysOfBeforeMonth = default(int);
			switch (tMonth)
			{
				case 1: 
					break;
				case 2: 
					AllDaysOfBeforeMonth = 31;
					break;
				case 3: 
					AllDaysOfBeforeMonth = checked(31 + DaysOfFeb(tYear));
					break;
				case 4: 
					AllDaysOfBeforeMonth = checked(31 + 31 + DaysOfFeb(tYear));
					break;
				case 5: 
					AllDaysOfBeforeMonth = checked(31 + 30 + 31 + DaysOfFeb(tYear));
					break;
				case 6: 
					AllDaysOfBeforeMonth = checked(31 + 31 + 30 + 31 + DaysOfFeb(tYear));
					break;
				case 7: 
					AllDaysOfBeforeMonth = checked(31 + 30 + 31 + 30 + 31 + DaysOfFeb(tYear));
					break;
				case 8: 
					AllDaysOfBeforeMonth = checked(31 + 31 + 30 + 31 + 30 + 31 + DaysOfFeb(tYear));
					break;
				case 9: 
					AllDaysOfBeforeMonth = checked(31 + 31 + 30 + 31 + 30 + 31 + 31 + DaysOfFeb(tYear));
					break;
				case 10: 
					AllDaysOfBeforeMonth = checked(31 + 31 + 30 + 31 + 30 + 31 + 31 + 30 + DaysOfFeb(tYear));
					break;
				case 11: 
					AllDaysOfBeforeMonth = checked(31 + 31 + 30 + 31 + 30 + 31 + 31 + 30 + 31 + DaysOfFeb(tYear));
					break;
				case 12: 
					AllDaysOfBeforeMonth = checked(31 + 31 + 30 + 31 + 30 + 31 + 31 + 30 + 31 + 30 + DaysOfFeb(tYear));
					break;
			}
			return AllDaysOfBeforeMonth;
		}
	}
}
