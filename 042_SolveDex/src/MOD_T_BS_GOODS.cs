/*
 * Runs stored procedures that add, change and remove goods rows keyed by the SCODE and GCODE
 * integers. Each call opens a fresh connection from MOD_DB.GetConSrt() and disposes it in a
 * finally block. Insert and update send the same six parameters in the same order. Delete needs
 * only the two codes. Any exception is caught and cleared from the Err state, so callers see
 * success or failure only through the returned bool.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Data;
using System.Data.SqlClient;

namespace SolveDex
{
  internal sealed class MOD_T_BS_GOODS
  {
    /// <summary>
    /// SITE and GOODS are capped at 100 characters and SHOWTAX at 20. A 25-character SHOWTAX is
    /// therefore sent as its first 20 characters. True is returned only after ExecuteNonQuery
    /// returns normally.
    /// </summary>
    public static bool T_BS_GOODSInsert(
      int tSCODE,
      string tSITE,
      int tGCODE,
      string tGOODS,
      float tPRICE,
      string tSHOWTAX)
    {
      ProjectData.ClearProjectError();
      bool flag = false;
      // The connection is created before the try so that the finally block can reach it. Dispose
      // then runs whether Open fails, the procedure throws, or everything succeeds.
      SqlConnection sqlConnection = new SqlConnection();
      try
      {
        SqlCommand sqlCommand = new SqlCommand();
        flag = false;
        sqlConnection.ConnectionString = MOD_DB.GetConSrt();
        sqlConnection.Open();
        // The timeout is ten minutes, counted in seconds. A slower procedure raises an exception
        // that the catch converts into false.
        sqlCommand.CommandTimeout = 600;
        sqlCommand.CommandType = CommandType.StoredProcedure;
        sqlCommand.CommandText = "gsp_T_BS_GOODSInsert";
        sqlCommand.Connection = sqlConnection;
        SqlParameter[] objArray1 = new SqlParameter[6];
        objArray1[0] = new SqlParameter("@SCODE", SqlDbType.Int);
        objArray1[0].Value = tSCODE;
        objArray1[1] = new SqlParameter("@SITE", SqlDbType.NVarChar);
        objArray1[1].Value = tSITE;
        objArray1[1].Size = 100;
        objArray1[2] = new SqlParameter("@GCODE", SqlDbType.Int);
        objArray1[2].Value = tGCODE;
        objArray1[3] = new SqlParameter("@GOODS", SqlDbType.NVarChar);
        objArray1[3].Value = tGOODS;
        objArray1[3].Size = 100;
        // PRICE arrives as a float and is sent as Decimal with no precision or scale given. The
        // conversion happens in SqlClient when the command runs.
        objArray1[4] = new SqlParameter("@PRICE", SqlDbType.Decimal);
        objArray1[4].Value = tPRICE;
        objArray1[5] = new SqlParameter("@SHOWTAX", SqlDbType.NVarChar);
        objArray1[5].Value = tSHOWTAX;
        objArray1[5].Size = 20;
        sqlCommand.Parameters.AddRange(objArray1);
        // The affected-row count is discarded. An insert or update that changes nothing still
        // reports true.
        sqlCommand.ExecuteNonQuery();
        flag = true;
      }
      catch (Exception ex)
      {
        // Storing and then clearing the error means the exception's details are lost to the
        // caller.
        ProjectData.SetProjectError(ex);
        ProjectData.ClearProjectError();
      }
      finally
      {
        // Runs after both the success path and the catch, so the connection is released before
        // flag is returned.
        sqlConnection.Dispose();
      }
      return flag;
    }

    /// <summary>
    /// Mirrors the insert parameter for parameter but targets gsp_T_BS_GOODSUpdate. Any matching
    /// rule on SCODE and GCODE lives in the procedure.
    /// </summary>
    public static bool T_BS_GOODSUpdate(
      int tSCODE,
      string tSITE,
      int tGCODE,
      string tGOODS,
      float tPRICE,
      string tSHOWTAX)
    {
      ProjectData.ClearProjectError();
      bool flag = false;
      SqlConnection sqlConnection = new SqlConnection();
      try
      {
        SqlCommand sqlCommand = new SqlCommand();
        flag = false;
        sqlConnection.ConnectionString = MOD_DB.GetConSrt();
        sqlConnection.Open();
        sqlCommand.CommandTimeout = 600;
        sqlCommand.CommandType = CommandType.StoredProcedure;
        sqlCommand.CommandText = "gsp_T_BS_GOODSUpdate";
        sqlCommand.Connection = sqlConnection;
        SqlParameter[] objArray1 = new SqlParameter[6];
        objArray1[0] = new SqlParameter("@SCODE", SqlDbType.Int);
        objArray1[0].Value = tSCODE;
        objArray1[1] = new SqlParameter("@SITE", SqlDbType.NVarChar);
        objArray1[1].Value = tSITE;
        objArray1[1].Size = 100;
        objArray1[2] = new SqlParameter("@GCODE", SqlDbType.Int);
        objArray1[2].Value = tGCODE;
        objArray1[3] = new SqlParameter("@GOODS", SqlDbType.NVarChar);
        objArray1[3].Value = tGOODS;
        objArray1[3].Size = 100;
        objArray1[4] = new SqlParameter("@PRICE", SqlDbType.Decimal);
        objArray1[4].Value = tPRICE;
        objArray1[5] = new SqlParameter("@SHOWTAX", SqlDbType.NVarChar);
        objArray1[5].Value = tSHOWTAX;
        objArray1[5].Size = 20;
        sqlCommand.Parameters.AddRange(objArray1);
        sqlCommand.ExecuteNonQuery();
        flag = true;
      }
      catch (Exception ex)
      {
        ProjectData.SetProjectError(ex);
        ProjectData.ClearProjectError();
      }
      finally
      {
        sqlConnection.Dispose();
      }
      return flag;
    }

    /// <summary>
    /// Both keys go as Int, so no size caps apply here. A true result does not confirm that a row
    /// existed.
    /// </summary>
    public static bool T_BS_GOODSDelete(int tSCODE, int tGCODE)
    {
      ProjectData.ClearProjectError();
      bool flag = false;
      SqlConnection sqlConnection = new SqlConnection();
      try
      {
        SqlCommand sqlCommand = new SqlCommand();
        flag = false;
        sqlConnection.ConnectionString = MOD_DB.GetConSrt();
        sqlConnection.Open();
        sqlCommand.CommandTimeout = 600;
        sqlCommand.CommandType = CommandType.StoredProcedure;
        sqlCommand.CommandText = "gsp_T_BS_GOODSDelete";
        sqlCommand.Connection = sqlConnection;
        SqlParameter[] objArray1 = new SqlParameter[2];
        objArray1[0] = new SqlParameter("@SCODE", SqlDbType.Int);
        objArray1[0].Value = tSCODE;
        objArray1[1] = new SqlParameter("@GCODE", SqlDbType.Int);
        objArray1[1].Value = tGCODE;
        sqlCommand.Parameters.AddRange(objArray1);
        sqlCommand.ExecuteNonQuery();
        flag = true;
      }
      catch (Exception ex)
      {
        ProjectData.SetProjectError(ex);
        ProjectData.ClearProjectError();
      }
      finally
      {
        sqlConnection.Dispose();
      }
      return flag;
    }
  }
}
