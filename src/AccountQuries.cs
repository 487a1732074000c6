#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using Microsoft.ApplicationBlocks.Data;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// Reads of accounts (guest and company profiles).
    /// </summary>
    public class AccountQuries : taldeNiaBase
    {
        public AccountQuries(SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        /// <summary>
        /// The account (table 0), with its payment type (accountPaymentTypeId; 3 = auto).
        /// </summary>
        public DataSet getAccountDetails(int accountID)
        {
            SqlParameter[] paramArray = new SqlParameter[1];
            paramArray[0] = new SqlParameter("@accountID", SqlDbType.Int);
            paramArray[0].Value = accountID;
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_account_details", paramArray);
        }
    }
}
