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
        public DataSet getLedgerAccountByProperty(int propertyID, string ledgerAccountName)
        {
            throw new NotImplementedException("Rates: the rate engine, nightly rates for a stay, and extending a stay by a night");
        }
    }
}
