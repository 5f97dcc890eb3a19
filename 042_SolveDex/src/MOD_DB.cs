/*
 * Holds shared ADO.NET state and query helpers for the program's SQL Server databases. Two
 * long-lived connection/command pairs sit in static fields: DB_CONNECTION opens scn1/SCMD1 and
 * DB_CONNECTION2 opens scn2/SCMD2. The Read* methods run on one of these pairs, so the matching
 * connect call must succeed first. The Custom* methods open a fresh connection on every call,
 * using connection strings from GetConSrt or GetConSrt2. Reads that find rows overwrite shared
 * statics such as DT01, xSTNO, xPONO and the MOD_TYPE user fields. Two helpers copy sorted or
 * filtered rows into new tables.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace SolveDex
{
	internal static class MOD_DB
	{
		public static DataTable DT00 = new DataTable();

		public static DataTable DT_ORDER = new DataTable();

		/// <summary>
		/// scn1 and SCMD1 are the pair that DB_CONNECTION opens and binds. ReadDistincSTNO and
		/// ReadDistincPONO send their queries through SCMD1 and expect it to be bound to an open
		/// scn1 already.
		/// </summary>
		public static SqlConnection scn1 = new SqlConnection();

		public static SqlCommand SCMD1 = new SqlCommand();

		/// <summary>
		/// scn2 and SCMD2 are the second long-lived pair, opened by DB_CONNECTION2. ReadUserList
		/// and ReadMyCompanyList run their queries on it.
		/// </summary>
		public static SqlConnection scn2 = new SqlConnection();

		public static SqlCommand SCMD2 = new SqlCommand();

		public static bool RtVal;

		public static short RtVal1;

		public static short RtVal2;

		public static string RtValStr;

		public static DataSet DS01 = new DataSet();

		public static SqlDataAdapter DA01 = new SqlDataAdapter();

		/// <summary>
		/// Every Read* call resets and reloads DT01. A caller that keeps a reference to it will see
		/// the contents replaced by the next read.
		/// </summary>
		public static DataTable DT01 = new DataTable();

		/// <summary>
		/// Scratch text for the query that each Read* method rebuilds from an empty string before
		/// running it.
		/// </summary>
		public static string SQL;

		public static string SQL0;

		public static string SQL1;

		public static string SQL2;

		public static string SQL3;

		public static string SQL4;

		public static string SQL5;

		public static string SQL6;

		public static string SQL7;

		public static string SQL8;

		public static string SQL9;

		public static SqlDataReader DR01;

		public static string conSTR1;

		public static string conSTR2;

		public static string conSTR3;

		public static string xSERVER;

		public static string xDBNAME;

		public static string xID;

		public static string xPASS;

		public static string xEDICODE;

		public static string xEDINAME;

		public static string xMonitorPass;

		/// <summary>
		/// These settings values are read once, when the class is first initialised. DB_CONNECTION
		/// uses whatever the fields hold at the time it is called, so later changes to the settings
		/// only apply if these fields are assigned again.
		/// </summary>
		public static string xDBserver = My.MySettings.Default.JoinServer;

		public static string xDBnameAPP = "join_TradeNet";

		public static string xDBid = My.MySettings.Default.AppDBID;

		public static string xDBpass = My.MySettings.Default.AppDBPW;

		public static string[, ] CL;

		public static int cntCL;

		public static string[] MyOcode;

		public static TYPE_EDI_DATA[] xORDER;

		public static TYPE_EDI_DATA[] xIN;

		public static TYPE_EDI_DATA[] xOUT;

		public static TYPE_EDI_DATA[] xPROD;

		/// <summary>
		/// ReadDistincSTNO fills xSTNO and ReadDistincPONO fills xPONO. A query that returns no
		/// rows leaves the previous array untouched.
		/// </summary>
		public static string[] xSTNO;

		public static string[] xPONO;

		/// <summary>
		/// Replaces scn1's connection string with one built from xDBserver, xDBnameAPP, xDBid and
		/// xDBpass, opens it, and binds SCMD1 to it. Any failure returns false and leaves SCMD1 as
		/// it was.
		/// </summary>
		public static bool DB_CONNECTION()
		{
			// The ProjectData calls update the Visual Basic Err state. In each catch block the
			// exception is recorded and then cleared, so it goes no further and only the return
			// value shows that something failed.
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			bool result;
			try
			{
				string conStr;
				// The connection is closed first because SqlConnection only accepts a new
				// ConnectionString while it is closed. Without this, a second call would throw and
				// return false.
				if (!scn1.State.Equals(ConnectionState.Closed))
				{
					scn1.Close();
				}
				// Builds the string in the form
				// "Server=host;Database=join_TradeNet;UID=user;PWD=pass;". The database name
				// always comes from xDBnameAPP.
				conStr = new StringBuilder().Append("Server=").Append(xDBserver).Append(";").ToString();
				conStr = new StringBuilder().Append(conStr).Append("Database=").Append(xDBnameAPP).Append(";").ToString();
				conStr = new StringBuilder().Append(conStr).Append("UID=").Append(xDBid).Append(";").ToString();
				conStr = new StringBuilder().Append(conStr).Append("PWD=").Append(xDBpass).Append(";").ToString();
				scn1.ConnectionString = conStr;
				scn1.Open();
				// 600 seconds: any command sent through SCMD1 may run for up to ten minutes before
				// it times out.
				SCMD1.CommandTimeout = 600;
				SCMD1.Connection = scn1;
				result = true;
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				result = false;
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Runs tQuery on its own short-lived connection to the ralvatro database and returns the
		/// rows. On failure it returns whatever tempTB holds, an empty or partly filled table,
		/// rather than throwing.
		/// </summary>
		public static DataTable CustomSelectQueryJoinServer(string tQuery)
		{
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			DataTable result;
			DataTable tempTB = null;
			SqlConnection tempCon = null;
			bool vbLateBindingFlag;
			try
			{
				string conStr;
				SqlCommand tempCmd;
				tempTB = new DataTable("CostomSelectQuery");
				tempCon = new SqlConnection();
				tempCmd = new SqlCommand();
				// This uses the same server and database as DB_CONNECTION2, but logs in with
				// JoinServerID/JoinServerPW rather than CrmID/CrmPW.
				conStr = "Server=" + My.MySettings.Default.JoinServer + ";";
				conStr += "Database=ralvatro;";
				conStr += "UID=" + My.MySettings.Default.JoinServerID + ";";
				conStr += "PWD=" + My.MySettings.Default.JoinServerPW + ";";
				tempCon.ConnectionString = conStr;
				tempCon.Open();
				tempCmd.CommandTimeout = 600;
				tempCmd.Connection = tempCon;
				tempCmd.CommandText = tQuery;
				// CloseConnection ties the connection's lifetime to the reader. The state check
				// below still closes the connection explicitly if it is open after Load returns.
				tempTB.Load(tempCmd.ExecuteReader(CommandBehavior.CloseConnection));
				vbLateBindingFlag = tempCon.State.Equals(ConnectionState.Open);
				if (vbLateBindingFlag)
				{
					tempCon.Close();
				}
				result = tempTB;
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				result = tempTB;
				vbLateBindingFlag = tempCon.State.Equals(ConnectionState.Open);
				if (vbLateBindingFlag)
				{
					tempCon.Close();
				}
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Runs tQuery on a new connection built from GetConSrt and returns the rows. Exceptions
		/// are swallowed in the same way as in CustomSelectQueryJoinServer.
		/// </summary>
		public static DataTable CustomSelectQuery(string tQuery)
		{
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			DataTable result;
			DataTable tempTB = null;
			SqlConnection tempCon = null;
			bool vbLateBindingFlag;
			try
			{
				SqlCommand tempCmd;
				tempTB = new DataTable("CostomSelectQuery");
				tempCon = new SqlConnection();
				tempCmd = new SqlCommand();
				vbLateBindingFlag = tempCon.State.Equals(ConnectionState.Open);
				if (vbLateBindingFlag)
				{
					tempCon.Close();
				}
				tempCon.ConnectionString = GetConSrt();
				tempCon.Open();
				tempCmd.CommandTimeout = 600;
				tempCmd.Connection = tempCon;
				tempCmd.CommandText = tQuery;
				tempTB.Load(tempCmd.ExecuteReader(CommandBehavior.CloseConnection));
				vbLateBindingFlag = tempCon.State.Equals(ConnectionState.Open);
				if (vbLateBindingFlag)
				{
					tempCon.Close();
				}
				result = tempTB;
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				// The caller gets tempTB however far it was filled. An empty result therefore
				// looks the same as a failed query.
				result = tempTB;
				vbLateBindingFlag = tempCon.State.Equals(ConnectionState.Open);
				if (vbLateBindingFlag)
				{
					tempCon.Close();
				}
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Same as CustomSelectQuery, except that the connection string comes from GetConSrt2.
		/// </summary>
		public static DataTable CustomSelectQuery2(string tQuery)
		{
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			DataTable result;
			DataTable tempTB = null;
			SqlConnection tempCon = null;
			bool vbLateBindingFlag;
			try
			{
				SqlCommand tempCmd;
				tempTB = new DataTable("CostomSelectQuery");
				tempCon = new SqlConnection();
				tempCmd = new SqlCommand();
				vbLateBindingFlag = tempCon.State.Equals(ConnectionState.Open);
				if (vbLateBindingFlag)
				{
					tempCon.Close();
				}
				tempCon.ConnectionString = GetConSrt2();
				tempCon.Open();
				tempCmd.CommandTimeout = 600;
				tempCmd.Connection = tempCon;
				tempCmd.CommandText = tQuery;
				tempTB.Load(tempCmd.ExecuteReader(CommandBehavior.CloseConnection));
				vbLateBindingFlag = tempCon.State.Equals(ConnectionState.Open);
				if (vbLateBindingFlag)
				{
					tempCon.Close();
				}
				result = tempTB;
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				result = tempTB;
				vbLateBindingFlag = tempCon.State.Equals(ConnectionState.Open);
				if (vbLateBindingFlag)
				{
					tempCon.Close();
				}
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Joins host and port with a comma, which is SQL Server's syntax for an explicit port. For
		/// example, host "dbhost" and port "1433" give
		/// "Server=dbhost,1433;Database=...;UID=...;PWD=...;".
		/// </summary>
		public static string GetConSrt()
		{
			string result;
			result = new StringBuilder().Append("Server=").Append(MOD_TYPE.x1stServer).Append(",").Append(MOD_TYPE.x1stDBPORT).Append(";").ToString();
			result = new StringBuilder().Append(result).Append("Database=").Append(MOD_TYPE.x1stDB).Append(";").ToString();
			result = new StringBuilder().Append(result).Append("UID=").Append(MOD_TYPE.x1stID).Append(";").ToString();
			result = new StringBuilder().Append(result).Append("PWD=").Append(MOD_TYPE.x1stPW).Append(";").ToString();
			return result;
		}

		/// <summary>
		/// The server part depends on x1stCONTYPE, but the database, user and password always come
		/// from the xSite* fields.
		/// </summary>
		public static string GetConSrt2()
		{
			string result;
			// The comparison is binary, so x1stCONTYPE must match this literal exactly, including
			// case and spacing. A match uses the x1st host and port; any other value uses the
			// xSite host and port.
			if (Operators.CompareString(MOD_TYPE.x1stCONTYPE, "외부연결", false) == 0)
			{
				result = new StringBuilder().Append("Server=").Append(MOD_TYPE.x1stServer).Append(",").Append(MOD_TYPE.x1stDBPORT).Append(";").ToString();
			}
			else
			{
				result = new StringBuilder().Append("Server=").Append(MOD_TYPE.xSiteServer).Append(",").Append(MOD_TYPE.xSiteDBPORT).Append(";").ToString();
			}
			result = new StringBuilder().Append(result).Append("Database=").Append(MOD_TYPE.xSiteDB).Append(";").ToString();
			result = new StringBuilder().Append(result).Append("UID=").Append(MOD_TYPE.xSiteID).Append(";").ToString();
			// The password is lower-cased before it goes into the string, so a stored "AbC" is
			// sent as "abc".
			result = new StringBuilder().Append(result).Append("PWD=").Append(Strings.LCase(MOD_TYPE.xSitePW)).Append(";").ToString();
			return result;
		}

		/// <summary>
		/// Executes tQuery through GetConSrt on a fresh connection; returns false when an
		/// exception occurs.
		/// </summary>
		public static bool CustomNonQuery(string tQuery)
		{
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			bool result;
			SqlConnection tempCon = null;
			bool vbLateBindingFlag;
			try
			{
				DataTable tempTB;
				SqlCommand tempCmd;
				tempTB = new DataTable("CostomSelectQuery");
				tempCon = new SqlConnection();
				tempCmd = new SqlCommand();
				vbLateBindingFlag = tempCon.State.Equals(ConnectionState.Open);
				if (vbLateBindingFlag)
				{
					tempCon.Close();
				}
				tempCon.ConnectionString = GetConSrt();
				tempCon.Open();
				tempCmd.CommandTimeout = 600;
				tempCmd.Connection = tempCon;
				tempCmd.CommandText = tQuery;
				// The affected-row count is discarded, so a statement that changes zero rows still
				// returns true.
				tempCmd.ExecuteNonQuery();
				result = true;
				vbLateBindingFlag = tempCon.State.Equals(ConnectionState.Open);
				if (vbLateBindingFlag)
				{
					tempCon.Close();
				}
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				result = false;
				vbLateBindingFlag = tempCon.State.Equals(ConnectionState.Open);
				if (vbLateBindingFlag)
				{
					tempCon.Close();
				}
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Same as CustomNonQuery, except that the connection string comes from GetConSrt2.
		/// </summary>
		public static bool CustomNonQuery2(string tQuery)
		{
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			bool result;
			SqlConnection tempCon = null;
			bool vbLateBindingFlag;
			try
			{
				DataTable tempTB;
				SqlCommand tempCmd;
				tempTB = new DataTable("CostomSelectQuery");
				tempCon = new SqlConnection();
				tempCmd = new SqlCommand();
				vbLateBindingFlag = tempCon.State.Equals(ConnectionState.Open);
				if (vbLateBindingFlag)
				{
					tempCon.Close();
				}
				tempCon.ConnectionString = GetConSrt2();
				tempCon.Open();
				tempCmd.CommandTimeout = 600;
				tempCmd.Connection = tempCon;
				tempCmd.CommandText = tQuery;
				tempCmd.ExecuteNonQuery();
				result = true;
				vbLateBindingFlag = tempCon.State.Equals(ConnectionState.Open);
				if (vbLateBindingFlag)
				{
					tempCon.Close();
				}
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				result = false;
				vbLateBindingFlag = tempCon.State.Equals(ConnectionState.Open);
				if (vbLateBindingFlag)
				{
					tempCon.Close();
				}
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Opens scn2 on the ralvatro database and binds SCMD2 to it; ReadUserList and
		/// ReadMyCompanyList need this first.
		/// </summary>
		public static bool DB_CONNECTION2()
		{
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			bool result;
			try
			{
				string conStr;
				if (scn2.State.Equals(ConnectionState.Open))
				{
					scn2.Close();
				}
				conStr = "Server=" + My.MySettings.Default.JoinServer + ";";
				conStr += "Database=ralvatro;";
				conStr += "UID=" + My.MySettings.Default.CrmID + ";";
				conStr += "PWD=" + My.MySettings.Default.CrmPW + ";";
				scn2.ConnectionString = conStr;
				scn2.Open();
				SCMD2.CommandTimeout = 600;
				SCMD2.Connection = scn2;
				result = true;
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				result = false;
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Looks up the ID/PW pair through SCMD2, so DB_CONNECTION2 must have succeeded first.
		/// Returns true and fills MOD_TYPE.x_user only when a row matches. No match and any
		/// exception both return false.
		/// </summary>
		public static bool ReadUserList(string tID, string tPW)
		{
			bool result = default(bool);
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			try
			{
				SQL = "";
				SQL += " Select * from a_webcrm_user ";
				SQL += " where ID=@ID";
				SQL += "   and PW=@PW  ";
				SCMD2.CommandText = SQL;
				// SCMD2 is shared, so parameters left from an earlier call have to be cleared.
				// Otherwise they would stay on the command next to the new ones.
				SCMD2.Parameters.Clear();
				// A null argument is sent as an empty string, not as a database NULL.
				SCMD2.Parameters.AddWithValue("@ID", tID ?? "");
				SCMD2.Parameters.AddWithValue("@PW", tPW ?? "");
				// Reset drops columns as well as rows, so the schema from the previous query does
				// not remain when Load fills the table.
				DT01.Reset();
				DT01.Load(SCMD2.ExecuteReader());
				if (DT01.Rows.Count == 0)
				{
					DT01.Dispose();
				}
				else
				{
					// Only the first matching row is used; any further matching rows are ignored.
					MOD_TYPE.x_user.GP = Conversions.ToString(DT01.Rows[0]["gp"]);
					MOD_TYPE.x_user.ID = Conversions.ToString(DT01.Rows[0]["ID"]);
					MOD_TYPE.x_user.PW = Conversions.ToString(DT01.Rows[0]["PW"]);
					MOD_TYPE.x_user.name = Conversions.ToString(DT01.Rows[0]["NAME"]);
					MOD_TYPE.x_user.gpname = Conversions.ToString(DT01.Rows[0]["GPNAME"]);
					DT01.Dispose();
					result = true;
				}
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Reads the company list for the GP and ID that a successful ReadUserList put into
		/// MOD_TYPE.x_user, on the SCMD2 connection. Unlike ReadUserList, this method has no catch,
		/// so database errors reach the caller.
		/// </summary>
		public static bool ReadMyCompanyList()
		{
			bool result = default(bool);
			SQL = "";
			SQL += " Select a.*,b.RemoteIP from A_WEBCRM_CLIST as a, companyinfo as b   ";
			SQL += " where a.GP=@GP and a.ID=@ID  ";
			SQL += "   and b.CID= a.CID ";
			SQL += " order by a.CID ";
			SCMD2.CommandText = SQL;
			SCMD2.Parameters.Clear();
			SCMD2.Parameters.AddWithValue("@GP", MOD_TYPE.x_user.GP ?? "");
			SCMD2.Parameters.AddWithValue("@ID", MOD_TYPE.x_user.ID ?? "");
			DT01.Reset();
			DT01.Load(SCMD2.ExecuteReader());
			if (DT01.Rows.Count == 0)
			{
				DT01.Dispose();
			}
			else
			{
				// Count - 1 + 1 equals the row count. Three rows produce an array of three
				// entries, indices 0 to 2. With zero rows the previous x_user_Clist is kept and
				// the method returns false.
				MOD_TYPE.x_user_Clist = new MOD_TYPE.TYPE_USER_COMPANY_LIST[DT01.Rows.Count - 1 + 1];
				int loopLmt = DT01.Rows.Count - 1;
				for (int i = 0; i <= loopLmt; i++)
				{
					MOD_TYPE.x_user_Clist[i].GP = DT01.Rows[i]["GP"].ToString();
					MOD_TYPE.x_user_Clist[i].ID = DT01.Rows[i]["ID"].ToString();
					MOD_TYPE.x_user_Clist[i].CID = DT01.Rows[i]["CID"].ToString();
					MOD_TYPE.x_user_Clist[i].DNAME = DT01.Rows[i]["DNAME"].ToString();
					MOD_TYPE.x_user_Clist[i].DID = DT01.Rows[i]["DID"].ToString();
					MOD_TYPE.x_user_Clist[i].DPW = DT01.Rows[i]["DPW"].ToString();
					MOD_TYPE.x_user_Clist[i].PNO = DT01.Rows[i]["PNO"].ToString();
					MOD_TYPE.x_user_Clist[i].RPORT = DT01.Rows[i]["RPORT"].ToString();
					// The query returns the column as RemoteIP. "REMOTEIP" still finds it because
					// DataTable column lookup falls back to a case-insensitive match. A NULL value
					// becomes "" through DBNull.ToString.
					MOD_TYPE.x_user_Clist[i].RIP = DT01.Rows[i]["REMOTEIP"].ToString();
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Loads the distinct STNO values for one ocode into xSTNO, sorted, through SCMD1.
		/// DB_CONNECTION must have opened scn1 first.
		/// </summary>
		public static bool ReadDistincSTNO(string tOCODE)
		{
			bool result = default(bool);
			SQL = "";
			SQL += " Select distinct(STNO) as tSTNO from JOIN_ORDER               ";
			SQL += " where ocode=@OCODE ";
			SQL += " order by STNO";
			SCMD1.CommandText = SQL;
			SCMD1.Parameters.Clear();
			SCMD1.Parameters.AddWithValue("@OCODE", tOCODE ?? "");
			DT01.Reset();
			DT01.Load(SCMD1.ExecuteReader());
			if (DT01.Rows.Count == 0)
			{
				DT01.Dispose();
			}
			else
			{
				xSTNO = new string[DT01.Rows.Count - 1 + 1];
				int loopLmt = DT01.Rows.Count - 1;
				for (int i = 0; i <= loopLmt; i++)
				{
					// The alias is tSTNO; "tstno" finds it through DataTable's case-insensitive
					// column lookup.
					xSTNO[i] = DT01.Rows[i]["tstno"].ToString();
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Works like ReadDistincSTNO, but fills xPONO with the distinct PONO values for the ocode.
		/// </summary>
		public static bool ReadDistincPONO(string tOCODE)
		{
			bool result = default(bool);
			SQL = "";
			SQL += " Select distinct(PONO) from JOIN_ORDER               ";
			SQL += " where ocode=@OCODE ";
			SQL += " order by PONO";
			SCMD1.CommandText = SQL;
			SCMD1.Parameters.Clear();
			SCMD1.Parameters.AddWithValue("@OCODE", tOCODE ?? "");
			DT01.Reset();
			DT01.Load(SCMD1.ExecuteReader());
			if (DT01.Rows.Count == 0)
			{
				DT01.Dispose();
			}
			else
			{
				xPONO = new string[DT01.Rows.Count - 1 + 1];
				int loopLmt = DT01.Rows.Count - 1;
				for (int i = 0; i <= loopLmt; i++)
				{
					xPONO[i] = DT01.Rows[i]["pono"].ToString();
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Replaces the caller's dt with a new table that has the same schema and its rows in
		/// sortStr order, for example "STNO ASC, PONO DESC". The original table object is not
		/// changed. Select uses the current rows, so deleted rows do not appear in the copy.
		/// </summary>
		public static void dataTableRecordSort(ref DataTable dt, string sortStr)
		{
			DataTable tempDt;
			DataRow tmpDr;
			DataRow[] drC = dt.Select(null, sortStr);
			tempDt = dt.Clone();
			DataRow[] tempDrEnumerator = drC;
			int tempDrIndex;
			for (tempDrIndex = 0; tempDrIndex < tempDrEnumerator.Length; tempDrIndex++)
			{
				tmpDr = tempDrEnumerator[tempDrIndex];
				tempDt.ImportRow(tmpDr);
			}
			dt = tempDt;
		}

		/// <summary>
		/// Copies the rows of DT1 that match the tSQL filter expression, for example "STNO = 'A1'",
		/// into a new table with DT1's schema, and assigns it to DT2.
		/// </summary>
		public static void Select2NewTable(ref DataTable DT1, ref DataTable DT2, string tSQL)
		{
			DataTable strReturn;
			DataRow tmpDr;
			if (Operators.CompareString(Strings.Trim(tSQL), "", false) == 0)
			{
				// When the filter is blank or only whitespace, DT2 becomes the same instance as
				// DT1, not a copy. Changes made through DT2 then also show in DT1.
				DT2 = DT1;
			}
			else
			{
				DataRow[] drC;
				drC = DT1.Select(tSQL);
				strReturn = DT1.Clone();
				DataRow[] tempDrEnumerator = drC;
				int tempDrIndex;
				for (tempDrIndex = 0; tempDrIndex < tempDrEnumerator.Length; tempDrIndex++)
				{
					tmpDr = tempDrEnumerator[tempDrIndex];
					strReturn.ImportRow(tmpDr);
				}
				DT2 = strReturn;
			}
		}

		/// <summary>
		/// One EDI record, with every field held as a string. Because this is a struct, copying an
		/// element out of xORDER, xIN, xOUT or xPROD copies its values.
		/// </summary>
		public struct TYPE_EDI_DATA
		{
			public string EDI_PK;
			public string TCODE;
			public string OCODE;
			public string WTIME;
			public string RTIME;
			public string SC;
			public string JOINTIME;
			public string STNO;
			public string PONO;
			public string PROTYPE;
			public string POTYPE;
		}
	}
}
