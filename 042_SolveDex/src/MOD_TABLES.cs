/*
 * Runs tsql through MOD_DB.CustomSelectQuery and returns the xMAX value of the first row plus one.
 * For example, 41 gives 42. When no rows come back it returns 1.
 */
using System.Data;
using Microsoft.VisualBasic.CompilerServices;
namespace SolveDex
{
	internal static class MOD_TABLES
	{
		public static int TableMaxCodeCount(string tsql)
		{
			DataTable tempDT;
			int result = 0;
			tempDT = MOD_DB.CustomSelectQuery(tsql);
			if (tempDT.Rows.Count == 0)
			{
				return 1;
			}
			result = Conversions.ToInteger(tempDT.Rows[0]["xMAX"].ToString());
			return checked(result + 1);
		}
	}
}
