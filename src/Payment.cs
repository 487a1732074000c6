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
    /// Card payments of a reservation's or an account's folio (identity, entity type 1 or 2).
    /// </summary>
    public class Payment : taldeNiaBase
    {
        public Payment(int identity, int folioEntityType, SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }

        /// <summary>
        /// Cancels the card authorisation held for the folio's item: the stored authorisation is
        /// marked cancelled on dateEffective (now when empty). The card processor is not called.
        /// </summary>
        public void CancelAuthorizeTransaction(FolioClass folio, Guid itemID, int propertyID, string dateEffective)
        {
            SqlParameter[] paramArray = new SqlParameter[4];
            paramArray[0] = new SqlParameter("@folioID", SqlDbType.Int);
            paramArray[0].Value = folio.FolioID;
            paramArray[1] = new SqlParameter("@itemID", SqlDbType.UniqueIdentifier);
            paramArray[1].Value = itemID;
            paramArray[2] = new SqlParameter("@propertyID", SqlDbType.Int);
            paramArray[2].Value = propertyID;
            paramArray[3] = new SqlParameter("@dateEffective", SqlDbType.DateTime);
            paramArray[3].Value = Utils.IsStringEmptyOrNull(dateEffective) ? (object)DBNull.Value : Convert.ToDateTime(dateEffective);
            SqlHelper.ExecuteNonQuery(ConnBraviRel, CommandType.StoredProcedure, "cancel_card_authorisation", paramArray);
        }
    }
}
