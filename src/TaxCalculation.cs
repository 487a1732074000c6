#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;

#endregion NameSpaces

namespace braviRel
{
    public class TaxCalculation : taldeNiaBase
    {
        public TaxCalculation(SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        public DataSet GetTaxDetails(int clientID, int propertyID, int ledgerAccountID, string systemLedgerAccount, int ledgerAccountTypeID)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        /// <summary>
        /// The property's ledger account of that name ("Room Charge"): column ledgeraccountId.
        /// </summary>
        public DataSet getLedgerAccountByProperty(int propertyID, string ledgerAccountName)
        {
            SqlParameter[] paramsLedgerAccount = new SqlParameter[2];
            paramsLedgerAccount[0] = new SqlParameter("@propertyID", propertyID);
            paramsLedgerAccount[1] = new SqlParameter("@ledgerAccountName", ledgerAccountName);
            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_ledgeraccount_by_property", paramsLedgerAccount);
        }
    }
}
