/*
 * Writes rows for the T_BILL data through three stored procedures on SQL Server, one each for
 * insert, update and delete. Each method opens its own connection from the string that
 * MOD_DB.GetConSrt returns, binds its arguments as named parameters, runs the procedure once and
 * disposes the connection before returning. No state is kept between calls, so the methods can be
 * called in any order. Each reports success as a bool instead of throwing: true when the procedure
 * ran, false when any step failed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

namespace SolveDex
{
    sealed class MOD_T_BILL
    {
        /// <summary>
        /// Insert and Update take the same twelve values and bind them the same way, so a change to
        /// one parameter list usually belongs in both.
        /// </summary>
        public static bool T_BILLInsert
        (
        string tTKEY,
        int tSCODE,
        string tSITE,
        int tSCODE2,
        string tSITE2,
        string tMDATE,
        float tVAT,
        float tAMT,
        float tAMTVAT,
        string tREMARK,
        string tTAX,
        string tGUBUN
        )
        {

        SqlParameter[] parms;
        SqlCommand vsCommand;
        // Starts as null so the finally block can tell whether a connection object exists to
        // dispose.
        SqlConnection vsConn = null;
        bool blnExec = false;

        try
        {
                vsConn = new SqlConnection();
                vsCommand = new SqlCommand();
                blnExec = false;

                // Any failure here, such as a bad connection string or an unreachable server,
                // lands in the catch and the method returns false.
                vsConn.ConnectionString = MOD_DB.GetConSrt();
                vsConn.Open();

                // The timeout is in seconds, so a procedure may run up to ten minutes, against the
                // 30-second default.
                vsCommand.CommandTimeout = 600;
                vsCommand.CommandType = CommandType.StoredProcedure;
                vsCommand.CommandText = "gsp_T_BILLInsert";
                vsCommand.Connection = vsConn;

                // Because the command type is StoredProcedure, parameters bind by name, so the
                // names must match the procedure's declared parameters while their order in the
                // array does not matter.
                parms = new SqlParameter[12];

                parms[0] = new SqlParameter("@TKEY", SqlDbType.NVarChar);
                parms[0].Value = tTKEY;
                // For an input parameter, Size caps how much of the string is sent: a
                // 150-character key goes to the server as its first 100 characters.
                parms[0].Size = 100;

                parms[1] = new SqlParameter("@SCODE", SqlDbType.Int);
                parms[1].Value = tSCODE;

                parms[2] = new SqlParameter("@SITE", SqlDbType.NVarChar);
                parms[2].Value = tSITE;
                parms[2].Size = 100;

                parms[3] = new SqlParameter("@SCODE2", SqlDbType.Int);
                parms[3].Value = tSCODE2;

                parms[4] = new SqlParameter("@SITE2", SqlDbType.NVarChar);
                parms[4].Value = tSITE2;
                parms[4].Size = 100;

                parms[5] = new SqlParameter("@MDATE", SqlDbType.NVarChar);
                parms[5].Value = tMDATE;
                parms[5].Size = 20;

                // The float arguments are boxed as Single and converted to decimal when the
                // command runs.
                parms[6] = new SqlParameter("@VAT", SqlDbType.Decimal);
                parms[6].Value = tVAT;

                parms[7] = new SqlParameter("@AMT", SqlDbType.Decimal);
                parms[7].Value = tAMT;

                parms[8] = new SqlParameter("@AMTVAT", SqlDbType.Decimal);
                parms[8].Value = tAMTVAT;

                parms[9] = new SqlParameter("@REMARK", SqlDbType.NVarChar);
                parms[9].Value = tREMARK;
                parms[9].Size = 100;

                parms[10] = new SqlParameter("@TAX", SqlDbType.NVarChar);
                parms[10].Value = tTAX;
                parms[10].Size = 100;

                parms[11] = new SqlParameter("@GUBUN", SqlDbType.NVarChar);
                parms[11].Value = tGUBUN;
                parms[11].Size = 100;

                vsCommand.Parameters.AddRange(parms);
                // The rows-affected count is discarded, so true only means the procedure ran
                // without raising an error, not that a row was written.
                vsCommand.ExecuteNonQuery();
                blnExec = true;
        }
        catch (Exception)
        {
            // blnExec is still false here because it is set to true only after ExecuteNonQuery
            // returns. The finally block still runs before this return takes effect.
            return blnExec;
        }
        finally
        {
            // Runs on success and on failure, so the connection is closed even when Open or the
            // procedure throws.
            if (vsConn != null) vsConn.Dispose();
        }
        return blnExec;
        }

        public static bool T_BILLUpdate
        (
       string tTKEY,
        int tSCODE,
        string tSITE,
        int tSCODE2,
        string tSITE2,
        string tMDATE,
        float tVAT,
        float tAMT,
        float tAMTVAT,
        string tREMARK,
        string tTAX,
        string tGUBUN
        )
        {
            SqlParameter[] parms;
            SqlCommand vsCommand;
            SqlConnection vsConn = null;
            bool blnExec = false;

            try
            {
                vsConn = new SqlConnection();
                vsCommand = new SqlCommand();
                blnExec = false;

                vsConn.ConnectionString = MOD_DB.GetConSrt();
                vsConn.Open();

                vsCommand.CommandTimeout = 600;
                vsCommand.CommandType = CommandType.StoredProcedure;
                // Same binding as the insert; which row changes is decided inside the procedure,
                // since TKEY is passed like any other value.
                vsCommand.CommandText = "gsp_T_BILLUpdate";
                vsCommand.Connection = vsConn;

                parms = new SqlParameter[12];

                parms[0] = new SqlParameter("@TKEY", SqlDbType.NVarChar);
                parms[0].Value = tTKEY;
                parms[0].Size = 100;

                parms[1] = new SqlParameter("@SCODE", SqlDbType.Int);
                parms[1].Value = tSCODE;

                parms[2] = new SqlParameter("@SITE", SqlDbType.NVarChar);
                parms[2].Value = tSITE;
                parms[2].Size = 100;

                parms[3] = new SqlParameter("@SCODE2", SqlDbType.Int);
                parms[3].Value = tSCODE2;

                parms[4] = new SqlParameter("@SITE2", SqlDbType.NVarChar);
                parms[4].Value = tSITE2;
                parms[4].Size = 100;

                parms[5] = new SqlParameter("@MDATE", SqlDbType.NVarChar);
                parms[5].Value = tMDATE;
                parms[5].Size = 20;

                parms[6] = new SqlParameter("@VAT", SqlDbType.Decimal);
                parms[6].Value = tVAT;

                parms[7] = new SqlParameter("@AMT", SqlDbType.Decimal);
                parms[7].Value = tAMT;

                parms[8] = new SqlParameter("@AMTVAT", SqlDbType.Decimal);
                parms[8].Value = tAMTVAT;

                parms[9] = new SqlParameter("@REMARK", SqlDbType.NVarChar);
                parms[9].Value = tREMARK;
                parms[9].Size = 100;

                parms[10] = new SqlParameter("@TAX", SqlDbType.NVarChar);
                parms[10].Value = tTAX;
                parms[10].Size = 100;

                parms[11] = new SqlParameter("@GUBUN", SqlDbType.NVarChar);
                parms[11].Value = tGUBUN;
                parms[11].Size = 100;

                vsCommand.Parameters.AddRange(parms);
                // An update whose key matches no row still returns true unless the procedure
                // raises an error.
                vsCommand.ExecuteNonQuery();
                blnExec = true;
            }
            catch (Exception)
            {
                return blnExec;
            }
            finally
            {
                if (vsConn != null) vsConn.Dispose();
            }
            return blnExec;
        }

        /// <summary>
        /// Takes only the key, so the procedure decides which rows to remove from that value alone.
        /// </summary>
        public static bool T_BILLDelete
        (
        string tTKEY
        )
        {
            SqlParameter[] parms;
            SqlCommand vsCommand;
            SqlConnection vsConn = null;
            bool blnExec = false;

            try
            {
                vsConn = new SqlConnection();
                vsCommand = new SqlCommand();
                blnExec = false;

                vsConn.ConnectionString = MOD_DB.GetConSrt();
                vsConn.Open();

                vsCommand.CommandTimeout = 600;
                vsCommand.CommandType = CommandType.StoredProcedure;
                vsCommand.CommandText = "gsp_T_BILLDelete";
                vsCommand.Connection = vsConn;

                parms = new SqlParameter[1];

                parms[0] = new SqlParameter("@TKEY", SqlDbType.NVarChar);
                parms[0].Value = tTKEY;
                parms[0].Size = 100;


                vsCommand.Parameters.AddRange(parms);
                // As in the other two methods, true here does not prove that a matching row
                // existed.
                vsCommand.ExecuteNonQuery();
                blnExec = true;
            }
            catch (Exception)
            {
                return blnExec;
            }
            finally
            {
                // Disposing releases the connection to the pool; every call opens a fresh one from
                // the connection string.
                if (vsConn != null) vsConn.Dispose();
            }
            return blnExec;
        }
    }
}
