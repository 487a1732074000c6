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
    public class Payment : taldeNiaBase
    {
        public Payment(int identity, int folioEntityType, SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        public void CancelAuthorizeTransaction(FolioClass folio, Guid itemID, int propertyID, string dateEffective)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
    }
}
