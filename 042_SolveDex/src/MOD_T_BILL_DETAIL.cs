/*
 * Calls stored procedures that add, change and remove rows identified by a TKEY string and a SEQ
 * number. Each method builds its own connection from MOD_DB.GetConSrt(), fills a fixed parameter
 * array, runs the procedure and reports the outcome as a bool. The methods share no state, so they
 * can be called in any order. Insert and update send the same twelve values, while delete sends
 * only the key pair. Every exception is caught inside the method, so a false return is the only
 * sign of failure a caller gets.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Data;
using System.Data.SqlClient;

namespace SolveDex
{
  internal sealed class MOD_T_BILL_DETAIL
  {
    /// <summary>
    /// Returns true once gsp_T_BILL_DETAILInsert has run without throwing. The number of rows the
    /// procedure affects is never read. A bad connection string, a failed Open, a timeout or an
    /// error raised by the procedure all end in the catch and give false.
    /// </summary>
    public static bool T_BILL_DETAILInsert(
      string tTKEY,
      int tSEQ,
      int tSCODE,
      string tSITE,
      int tGCODE,
      string tGOODS,
      string tUNIT,
      float tQTY,
      float tPRICE,
      float tAMT,
      float tVAT,
      string tAMTTOT)
    {
      // Resets the Visual Basic Err state first, so an error left over from earlier code cannot
      // appear to belong to this call.
      ProjectData.ClearProjectError();
      bool flag = false;
      // The using block disposes the connection when the method exits, both after success and
      // after the catch. Each call therefore opens and closes a connection of its own.
      using (SqlConnection sqlConnection = new SqlConnection())
      try
      {
        SqlCommand sqlCommand = new SqlCommand();
        flag = false;
        sqlConnection.ConnectionString = MOD_DB.GetConSrt();
        sqlConnection.Open();
        // CommandTimeout is in seconds. A value of 600 lets the procedure run for up to ten
        // minutes before SqlClient throws, and the catch then turns that into false.
        sqlCommand.CommandTimeout = 600;
        sqlCommand.CommandType = CommandType.StoredProcedure;
        sqlCommand.CommandText = "gsp_T_BILL_DETAILInsert";
        sqlCommand.Connection = sqlConnection;
        SqlParameter[] objArray1 = new SqlParameter[12];
        objArray1[0] = new SqlParameter("@TKEY", SqlDbType.NVarChar);
        objArray1[0].Value = tTKEY;
        // For an input NVarChar parameter, Size caps how much is sent. A 130-character TKEY
        // reaches the procedure as its first 100 characters. The same cap applies to SITE, GOODS
        // and AMTTOT, and UNIT is capped at 20.
        objArray1[0].Size = 100;
        objArray1[1] = new SqlParameter("@SEQ", SqlDbType.Int);
        objArray1[1].Value = tSEQ;
        objArray1[2] = new SqlParameter("@SCODE", SqlDbType.Int);
        objArray1[2].Value = tSCODE;
        objArray1[3] = new SqlParameter("@SITE", SqlDbType.NVarChar);
        objArray1[3].Value = tSITE;
        objArray1[3].Size = 100;
        objArray1[4] = new SqlParameter("@GCODE", SqlDbType.Int);
        objArray1[4].Value = tGCODE;
        objArray1[5] = new SqlParameter("@GOODS", SqlDbType.NVarChar);
        objArray1[5].Value = tGOODS;
        objArray1[5].Size = 100;
        objArray1[6] = new SqlParameter("@UNIT", SqlDbType.NVarChar);
        objArray1[6].Value = tUNIT;
        objArray1[6].Size = 20;
        // The float arguments go into Decimal parameters with no Precision or Scale set. SqlClient
        // converts each value to decimal when the command executes.
        objArray1[7] = new SqlParameter("@QTY", SqlDbType.Decimal);
        objArray1[7].Value = tQTY;
        objArray1[8] = new SqlParameter("@PRICE", SqlDbType.Decimal);
        objArray1[8].Value = tPRICE;
        objArray1[9] = new SqlParameter("@AMT", SqlDbType.Decimal);
        objArray1[9].Value = tAMT;
        objArray1[10] = new SqlParameter("@VAT", SqlDbType.Decimal);
        objArray1[10].Value = tVAT;
        objArray1[11] = new SqlParameter("@AMTTOT", SqlDbType.NVarChar);
        objArray1[11].Value = tAMTTOT;
        objArray1[11].Size = 100;
        sqlCommand.Parameters.AddRange(objArray1);
        // Completing without an exception is the whole success test, so the call counts as done
        // even if the procedure touched no row.
        sqlCommand.ExecuteNonQuery();
        flag = true;
      }
      catch (Exception ex)
      {
        // The exception is recorded in Err and then cleared straight away. Nothing of the failure
        // survives past this method except the false return.
        ProjectData.SetProjectError(ex);
        ProjectData.ClearProjectError();
      }
      return flag;
    }

    /// <summary>
    /// Sends the same twelve names, types and sizes as the insert, but to gsp_T_BILL_DETAILUpdate.
    /// Which row changes is decided inside the procedure. The method returns true even when no row
    /// matched, because affected rows are not checked.
    /// </summary>
    public static bool T_BILL_DETAILUpdate(
      string tTKEY,
      int tSEQ,
      int tSCODE,
      string tSITE,
      int tGCODE,
      string tGOODS,
      string tUNIT,
      float tQTY,
      float tPRICE,
      float tAMT,
      float tVAT,
      string tAMTTOT)
    {
      ProjectData.ClearProjectError();
      bool flag = false;
      using (SqlConnection sqlConnection = new SqlConnection())
      try
      {
        SqlCommand sqlCommand = new SqlCommand();
        flag = false;
        sqlConnection.ConnectionString = MOD_DB.GetConSrt();
        sqlConnection.Open();
        sqlCommand.CommandTimeout = 600;
        sqlCommand.CommandType = CommandType.StoredProcedure;
        sqlCommand.CommandText = "gsp_T_BILL_DETAILUpdate";
        sqlCommand.Connection = sqlConnection;
        SqlParameter[] objArray1 = new SqlParameter[12];
        objArray1[0] = new SqlParameter("@TKEY", SqlDbType.NVarChar);
        objArray1[0].Value = tTKEY;
        objArray1[0].Size = 100;
        objArray1[1] = new SqlParameter("@SEQ", SqlDbType.Int);
        objArray1[1].Value = tSEQ;
        objArray1[2] = new SqlParameter("@SCODE", SqlDbType.Int);
        objArray1[2].Value = tSCODE;
        objArray1[3] = new SqlParameter("@SITE", SqlDbType.NVarChar);
        objArray1[3].Value = tSITE;
        objArray1[3].Size = 100;
        objArray1[4] = new SqlParameter("@GCODE", SqlDbType.Int);
        objArray1[4].Value = tGCODE;
        objArray1[5] = new SqlParameter("@GOODS", SqlDbType.NVarChar);
        objArray1[5].Value = tGOODS;
        objArray1[5].Size = 100;
        objArray1[6] = new SqlParameter("@UNIT", SqlDbType.NVarChar);
        objArray1[6].Value = tUNIT;
        objArray1[6].Size = 20;
        objArray1[7] = new SqlParameter("@QTY", SqlDbType.Decimal);
        objArray1[7].Value = tQTY;
        objArray1[8] = new SqlParameter("@PRICE", SqlDbType.Decimal);
        objArray1[8].Value = tPRICE;
        objArray1[9] = new SqlParameter("@AMT", SqlDbType.Decimal);
        objArray1[9].Value = tAMT;
        objArray1[10] = new SqlParameter("@VAT", SqlDbType.Decimal);
        objArray1[10].Value = tVAT;
        objArray1[11] = new SqlParameter("@AMTTOT", SqlDbType.NVarChar);
        objArray1[11].Value = tAMTTOT;
        objArray1[11].Size = 100;
        sqlCommand.Parameters.AddRange(objArray1);
        sqlCommand.ExecuteNonQuery();
        flag = true;
      }
      catch (Exception ex)
      {
        ProjectData.SetProjectError(ex);
        ProjectData.ClearProjectError();
      }
      return flag;
    }

    /// <summary>
    /// Sends only the TKEY/SEQ pair, with TKEY capped at 100 characters as in the other two calls.
    /// A true result means the procedure ran, not that a row was actually removed.
    /// </summary>
    public static bool T_BILL_DETAILDelete(string tTKEY, int tSEQ)
    {
      ProjectData.ClearProjectError();
      bool flag = false;
      using (SqlConnection sqlConnection = new SqlConnection())
      try
      {
        SqlCommand sqlCommand = new SqlCommand();
        flag = false;
        sqlConnection.ConnectionString = MOD_DB.GetConSrt();
        sqlConnection.Open();
        sqlCommand.CommandTimeout = 600;
        sqlCommand.CommandType = CommandType.StoredProcedure;
        sqlCommand.CommandText = "gsp_T_BILL_DETAILDelete";
        sqlCommand.Connection = sqlConnection;
        SqlParameter[] objArray1 = new SqlParameter[2];
        objArray1[0] = new SqlParameter("@TKEY", SqlDbType.NVarChar);
        objArray1[0].Value = tTKEY;
        objArray1[0].Size = 100;
        objArray1[1] = new SqlParameter("@SEQ", SqlDbType.Int);
        objArray1[1].Value = tSEQ;
        sqlCommand.Parameters.AddRange(objArray1);
        sqlCommand.ExecuteNonQuery();
        flag = true;
      }
      catch (Exception ex)
      {
        ProjectData.SetProjectError(ex);
        ProjectData.ClearProjectError();
      }
      return flag;
    }
  }
}
