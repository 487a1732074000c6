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
    public class RateQueries : taldeNiaBase
    {
        public RateQueries(SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        public DataSet getRateDetails(int rateID)
        {
            throw new NotImplementedException("Folios: room charges generated from a stay's rates, long stays, room moves, cancellation and credit amounts");
        }
    }
}
