#region NameSpaces

using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// The interface services' log: each line, error or progress, is written to the log table.
    /// </summary>
    public static class Log
    {
        public static void error(string message, SqlConnection conn)
        {
            SqlParameter[] parm = new SqlParameter[1];
            parm[0] = new SqlParameter("@message", SqlDbType.NVarChar);
            parm[0].Value = message;
            SqlHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "insert_errorLog", parm);
        }
    }
}
