/*
 * Wraps four stored procedures for these rows. Each call builds its own connection, opens it, sets
 * a 600-second timeout, binds its parameters, executes, and disposes the connection in a finally
 * block. Insert and update take the same four values, while delete and the lookup take only the
 * key pair. The three writing calls use ExecuteNonQuery. The lookup uses ExecuteReader and
 * advances at most one row without reading any column, so it answers only whether a row came back.
 * Caught exceptions are cleared from the Visual Basic Err state rather than passed on.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Data;
using System.Data.SqlClient;

namespace SolveDex
{
  /// <summary>
  /// Stored-procedure helpers for JAJE code rows keyed by JSEL and JCODE. Each returns true only
  /// when the call ran without an exception; the lookup also needs a matching row.
  /// </summary>
  internal sealed class MOD_T_BS_JAJE
  {
    /// <summary>
    /// JSEL and JNAME are capped at 100 characters and SHOWHELP at 20. A 30-character SHOWHELP is
    /// sent as its first 20 characters.
    /// </summary>
    public static bool T_BS_JAJEInsert(
      string tJSEL,
      int tJCODE,
      string tJNAME,
      string tSHOWHELP)
    {
      // Clears Err on entry, so a stale error from earlier code cannot mix with this call's
      // outcome.
      ProjectData.ClearProjectError();
      bool flag = false;
      // Declared outside the try so the finally block can dispose it even when Open throws.
      SqlConnection sqlConnection = new SqlConnection();
      try
      {
        SqlCommand sqlCommand = new SqlCommand();
        flag = false;
        sqlConnection.ConnectionString = MOD_DB.GetConSrt();
        sqlConnection.Open();
        // Ten minutes, in seconds. Exceeding it throws, and the catch maps that to false.
        sqlCommand.CommandTimeout = 600;
        sqlCommand.CommandType = CommandType.StoredProcedure;
        sqlCommand.CommandText = "gsp_T_BS_JAJEInsert";
        sqlCommand.Connection = sqlConnection;
        SqlParameter[] objArray1 = new SqlParameter[4];
        objArray1[0] = new SqlParameter("@JSEL", SqlDbType.NVarChar);
        objArray1[0].Value = tJSEL;
        objArray1[0].Size = 100;
        objArray1[1] = new SqlParameter("@JCODE", SqlDbType.Int);
        objArray1[1].Value = tJCODE;
        objArray1[2] = new SqlParameter("@JNAME", SqlDbType.NVarChar);
        objArray1[2].Value = tJNAME;
        objArray1[2].Size = 100;
        objArray1[3] = new SqlParameter("@SHOWHELP", SqlDbType.NVarChar);
        objArray1[3].Value = tSHOWHELP;
        objArray1[3].Size = 20;
        sqlCommand.Parameters.AddRange(objArray1);
        // Success depends only on the absence of an exception. The affected-row count is not used.
        sqlCommand.ExecuteNonQuery();
        flag = true;
      }
      catch (Exception ex)
      {
        // The exception is stored and immediately cleared, so only the false return reports it.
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
    /// Same four parameters, types and caps as the insert, sent to gsp_T_BS_JAJEUpdate. A true
    /// result does not mean a row matched.
    /// </summary>
    public static bool T_BS_JAJEUpdate(
      string tJSEL,
      int tJCODE,
      string tJNAME,
      string tSHOWHELP)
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
        sqlCommand.CommandText = "gsp_T_BS_JAJEUpdate";
        sqlCommand.Connection = sqlConnection;
        SqlParameter[] objArray1 = new SqlParameter[4];
        objArray1[0] = new SqlParameter("@JSEL", SqlDbType.NVarChar);
        objArray1[0].Value = tJSEL;
        objArray1[0].Size = 100;
        objArray1[1] = new SqlParameter("@JCODE", SqlDbType.Int);
        objArray1[1].Value = tJCODE;
        objArray1[2] = new SqlParameter("@JNAME", SqlDbType.NVarChar);
        objArray1[2].Value = tJNAME;
        objArray1[2].Size = 100;
        objArray1[3] = new SqlParameter("@SHOWHELP", SqlDbType.NVarChar);
        objArray1[3].Value = tSHOWHELP;
        objArray1[3].Size = 20;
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
    /// JSEL keeps its 100-character cap here too. Two keys that differ only past that length would
    /// reach the procedure as the same value.
    /// </summary>
    public static bool T_BS_JAJEDelete(string tJSEL, int tJCODE)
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
        sqlCommand.CommandText = "gsp_T_BS_JAJEDelete";
        sqlCommand.Connection = sqlConnection;
        SqlParameter[] objArray1 = new SqlParameter[2];
        objArray1[0] = new SqlParameter("@JSEL", SqlDbType.NVarChar);
        objArray1[0].Value = tJSEL;
        objArray1[0].Size = 100;
        objArray1[1] = new SqlParameter("@JCODE", SqlDbType.Int);
        objArray1[1].Value = tJCODE;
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
    /// The caller gets a bool only, because none of the row's column values are read. A false
    /// result is ambiguous: it means either that no row matched or that an exception was caught.
    /// </summary>
    public static bool T_BS_JAJEGetByJSELAndJCODE(string tJSEL, int tJCODE)
    {
      ProjectData.ClearProjectError();
      bool flag = false;
      // Disposed in the finally block after the read, which also ends the reader's use of this
      // connection.
      SqlConnection sqlConnection = new SqlConnection();
      try
      {
        SqlCommand sqlCommand = new SqlCommand();
        flag = false;
        sqlConnection.ConnectionString = MOD_DB.GetConSrt();
        sqlConnection.Open();
        sqlCommand.CommandTimeout = 600;
        sqlCommand.CommandType = CommandType.StoredProcedure;
        sqlCommand.CommandText = "gsp_T_BS_JAJEGetByJSELAndJCODE";
        sqlCommand.Connection = sqlConnection;
        SqlParameter[] objArray1 = new SqlParameter[2];
        objArray1[0] = new SqlParameter("@JSEL", SqlDbType.NVarChar);
        objArray1[0].Value = tJSEL;
        objArray1[0].Size = 100;
        objArray1[1] = new SqlParameter("@JCODE", SqlDbType.Int);
        // JCODE goes as Int with no size. Together with the capped JSEL it forms the pair the
        // procedure looks up.
        objArray1[1].Value = tJCODE;
        sqlCommand.Parameters.AddRange(objArray1);
        // True only when the procedure selects a row for the pair.
        flag = sqlCommand.ExecuteReader().Read();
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
