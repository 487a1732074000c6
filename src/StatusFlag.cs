#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;

#endregion NameSpaces

namespace innBoardControl
{
    public static class StatusFlag
    {
        public static int Value(int flag)
        {
            throw new NotImplementedException("The SQL Server stand-in, SqlHelper and the schema; travel-agent and unit-owner items work end to end");
        }
    }
}
