/*
 * Writes one kind of record through three stored procedures: insert and update send the same ten
 * typed parameters, and delete sends only the key. Each call builds its own connection from
 * MOD_DB.GetConSrt, opens it, runs the procedure with a 600-second timeout, and disposes the
 * command and connection through using blocks. No state is shared between calls, and each method
 * reports success as a bool instead of throwing.
 */
using SolveDex;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Data.SqlClient;

namespace SolveDex
{
    /// <summary>
    /// A Visual Basic standard module: a sealed holder of static methods that are called without
    /// creating an instance.
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.StandardModule]
    internal sealed class MOD_T_SUGUM
    {
        /// <summary>
        /// Returns true once ExecuteNonQuery completes, however many rows the procedure affected. A
        /// failed open, a timeout or any SQL error yields false, and the using blocks close the
        /// connection before the catch runs.
        /// </summary>
        public static bool T_SUGUMInsert(string tSKEY, string tINDATE, int tSCODE, string tSNAME, string tGUBUN, string tTITLE, float tAMT1, float tAMT2, string tYYMM, string tREMARK)
        {
            ProjectData.ClearProjectError();
            bool bOK = false;
            try
            {
                using (SqlConnection SQLCon = new SqlConnection())
                using (SqlCommand SQLCmd = new SqlCommand())
                {
                // The connection string is fetched on every call rather than cached here.
                SQLCon.ConnectionString = MOD_DB.GetConSrt();
                SQLCon.Open();
                // 600 seconds; a procedure that runs longer raises an exception, and the method
                // returns false.
                SQLCmd.CommandTimeout = 600;
                SQLCmd.CommandType = global::System.Data.CommandType.StoredProcedure;
                SQLCmd.CommandText = "gsp_T_SUGUMInsert";
                SQLCmd.Connection = SQLCon;
                // For a stored-procedure call the parameters are matched by name, so each name
                // must match the procedure's declaration, while their order in the array does not
                // matter.
                global::System.Data.SqlClient.SqlParameter[] paradata = new global::System.Data.SqlClient.SqlParameter[10];
                paradata[0] = new global::System.Data.SqlClient.SqlParameter("@SKEY", global::System.Data.SqlDbType.NVarChar);
                paradata[0].Value = tSKEY;
                // For NVarChar, Size caps how many characters are sent: a 150-character key goes
                // out as its first 100.
                paradata[0].Size = 100;
                paradata[1] = new global::System.Data.SqlClient.SqlParameter("@INDATE", global::System.Data.SqlDbType.NVarChar);
                paradata[1].Value = tINDATE;
                paradata[1].Size = 20;
                // Int has a fixed size, so no Size is set.
                paradata[2] = new global::System.Data.SqlClient.SqlParameter("@SCODE", global::System.Data.SqlDbType.Int);
                paradata[2].Value = tSCODE;
                paradata[3] = new global::System.Data.SqlClient.SqlParameter("@SNAME", global::System.Data.SqlDbType.NVarChar);
                paradata[3].Value = tSNAME;
                paradata[3].Size = 100;
                paradata[4] = new global::System.Data.SqlClient.SqlParameter("@GUBUN", global::System.Data.SqlDbType.NVarChar);
                paradata[4].Value = tGUBUN;
                paradata[4].Size = 40;
                paradata[5] = new global::System.Data.SqlClient.SqlParameter("@TITLE", global::System.Data.SqlDbType.NVarChar);
                paradata[5].Value = tTITLE;
                paradata[5].Size = 100;
                // The float amounts are boxed as float and converted to decimal by the client. A
                // float holds about seven significant digits, so 16,777,217 arrives as 16,777,216;
                // no precision or scale is set here.
                paradata[6] = new global::System.Data.SqlClient.SqlParameter("@AMT1", global::System.Data.SqlDbType.Decimal);
                paradata[6].Value = tAMT1;
                paradata[7] = new global::System.Data.SqlClient.SqlParameter("@AMT2", global::System.Data.SqlDbType.Decimal);
                paradata[7].Value = tAMT2;
                paradata[8] = new global::System.Data.SqlClient.SqlParameter("@YYMM", global::System.Data.SqlDbType.NVarChar);
                paradata[8].Value = tYYMM;
                paradata[8].Size = 20;
                paradata[9] = new global::System.Data.SqlClient.SqlParameter("@REMARK", global::System.Data.SqlDbType.NVarChar);
                paradata[9].Value = tREMARK;
                paradata[9].Size = 100;
                // AddRange throws if any array slot is null, so every slot must be filled if the
                // array is enlarged.
                SQLCmd.Parameters.AddRange(paradata);
                SQLCmd.ExecuteNonQuery();
                bOK = true;
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }

            return bOK;
        }

        /// <summary>
        /// Same parameters, sizes and result rules as T_SUGUMInsert; only the procedure name
        /// differs, so the two parameter lists must be kept in step by hand.
        /// </summary>
        public static bool T_SUGUMUpdate(string tSKEY, string tINDATE, int tSCODE, string tSNAME, string tGUBUN, string tTITLE, float tAMT1, float tAMT2, string tYYMM, string tREMARK)
        {
            ProjectData.ClearProjectError();
            bool bOK = false;
            try
            {
                using (SqlConnection SQLCon = new SqlConnection())
                using (SqlCommand SQLCmd = new SqlCommand())
                {
                SQLCon.ConnectionString = MOD_DB.GetConSrt();
                SQLCon.Open();
                SQLCmd.CommandTimeout = 600;
                SQLCmd.CommandType = global::System.Data.CommandType.StoredProcedure;
                SQLCmd.CommandText = "gsp_T_SUGUMUpdate";
                SQLCmd.Connection = SQLCon;
                global::System.Data.SqlClient.SqlParameter[] paradata = new global::System.Data.SqlClient.SqlParameter[10];
                paradata[0] = new global::System.Data.SqlClient.SqlParameter("@SKEY", global::System.Data.SqlDbType.NVarChar);
                paradata[0].Value = tSKEY;
                paradata[0].Size = 100;
                paradata[1] = new global::System.Data.SqlClient.SqlParameter("@INDATE", global::System.Data.SqlDbType.NVarChar);
                paradata[1].Value = tINDATE;
                paradata[1].Size = 20;
                paradata[2] = new global::System.Data.SqlClient.SqlParameter("@SCODE", global::System.Data.SqlDbType.Int);
                paradata[2].Value = tSCODE;
                paradata[3] = new global::System.Data.SqlClient.SqlParameter("@SNAME", global::System.Data.SqlDbType.NVarChar);
                paradata[3].Value = tSNAME;
                paradata[3].Size = 100;
                paradata[4] = new global::System.Data.SqlClient.SqlParameter("@GUBUN", global::System.Data.SqlDbType.NVarChar);
                paradata[4].Value = tGUBUN;
                paradata[4].Size = 40;
                paradata[5] = new global::System.Data.SqlClient.SqlParameter("@TITLE", global::System.Data.SqlDbType.NVarChar);
                paradata[5].Value = tTITLE;
                paradata[5].Size = 100;
                paradata[6] = new global::System.Data.SqlClient.SqlParameter("@AMT1", global::System.Data.SqlDbType.Decimal);
                paradata[6].Value = tAMT1;
                paradata[7] = new global::System.Data.SqlClient.SqlParameter("@AMT2", global::System.Data.SqlDbType.Decimal);
                paradata[7].Value = tAMT2;
                paradata[8] = new global::System.Data.SqlClient.SqlParameter("@YYMM", global::System.Data.SqlDbType.NVarChar);
                paradata[8].Value = tYYMM;
                paradata[8].Size = 20;
                paradata[9] = new global::System.Data.SqlClient.SqlParameter("@REMARK", global::System.Data.SqlDbType.NVarChar);
                paradata[9].Value = tREMARK;
                paradata[9].Size = 100;
                SQLCmd.Parameters.AddRange(paradata);
                SQLCmd.ExecuteNonQuery();
                bOK = true;
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }

            return bOK;
        }

        public static bool T_SUGUMDelete(string tSKEY)
        {
            ProjectData.ClearProjectError();
            bool bOK = false;
            try
            {
                using (System.Data.SqlClient.SqlConnection SQLCon = new System.Data.SqlClient.SqlConnection())
                using (System.Data.SqlClient.SqlCommand SQLCmd = new System.Data.SqlClient.SqlCommand())
                {
                SQLCon.ConnectionString = MOD_DB.GetConSrt();
                SQLCon.Open();
                SQLCmd.CommandTimeout = 600;
                SQLCmd.CommandType = global::System.Data.CommandType.StoredProcedure;
                SQLCmd.CommandText = "gsp_T_SUGUMDelete";
                SQLCmd.Connection = SQLCon;
                System.Data.SqlClient.SqlParameter[] paradata = new System.Data.SqlClient.SqlParameter[1];
                paradata[0] = new System.Data.SqlClient.SqlParameter("@SKEY", global::System.Data.SqlDbType.NVarChar);
                paradata[0].Value = tSKEY;
                paradata[0].Size = 100;
                SQLCmd.Parameters.AddRange(paradata);
                SQLCmd.ExecuteNonQuery();
                bOK = true;
                }
            }
            catch (Exception ex)
            {
                // As in the other two methods, the error is cleared at once, so only the false
                // result tells the caller that the delete failed.
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }

            return bOK;
        }
    }
}
