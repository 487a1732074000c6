/*
 * Runs two stored-procedure look-ups for tax setup on the connection handed to the constructor,
 * and each returns the DataSet the procedure produces. GetTaxDetails builds five explicitly typed
 * parameters. getLedgerAccountByProperty builds two whose SQL types are taken from the values. The
 * constructor only stores the connection and does not open it.
 */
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
    public class TaxCalculation : taldeNiaBase
    {
        public TaxCalculation(SqlConnection conn)
        {
            // Kept in the base class's field, which both look-ups pass to SqlHelper; nothing in
            // this class closes or disposes it.
            this.ConnBraviRel = conn;
        }
        /// <summary>
        /// The property's taxes on a ledger account (all its taxes for -1): the tax's ledger
        /// account, taxValue and isPercent.
        /// </summary>
        public DataSet GetTaxDetails(int clientID, int propertyID, int ledgerAccountID, string systemLedgerAccount, int ledgerAccountTypeID)
        {
            SqlParameter[] paramArray = new SqlParameter[5];
            paramArray[0] = new SqlParameter("@clientID", SqlDbType.Int);
            paramArray[0].Value = clientID;
            paramArray[1] = new SqlParameter("@propertyID", SqlDbType.Int);
            paramArray[1].Value = propertyID;
            paramArray[2] = new SqlParameter("@ledgerAccountID", SqlDbType.Int);
            paramArray[2].Value = ledgerAccountID;
            paramArray[3] = new SqlParameter("@systemLedgerAccount", SqlDbType.NVarChar, 100);
            // A null name is sent as DBNull.Value, because SqlClient treats a null Value as a
            // parameter that was not supplied.
            paramArray[3].Value = (object)systemLedgerAccount ?? DBNull.Value;
            paramArray[4] = new SqlParameter("@ledgerAccountTypeID", SqlDbType.Int);
            paramArray[4].Value = ledgerAccountTypeID;
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_tax_details", paramArray);
        }
        /// <summary>
        /// The property's ledger account of that name ("Room Charge"): column ledgeraccountId.
        /// </summary>
        public DataSet getLedgerAccountByProperty(int propertyID, string ledgerAccountName)
        {
            SqlParameter[] paramsLedgerAccount = new SqlParameter[2];
            // These constructors infer the SQL type from the value: int for propertyID and
            // NVarChar for the name.
            paramsLedgerAccount[0] = new SqlParameter("@propertyID", propertyID);
            paramsLedgerAccount[1] = new SqlParameter("@ledgerAccountName", ledgerAccountName);
            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_ledgeraccount_by_property", paramsLedgerAccount);
        }
    }
}
