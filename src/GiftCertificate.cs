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
    public class GiftCertificate : taldeNiaBase
    {
        public GiftCertificate(SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        /// <summary>
        /// Whether the gift filter shows the item: its gift certificate number is a key of the
        /// filter (as a number or as text).
        /// </summary>
        public bool CheckFolioItemAddedToGridorNot(FolioItem item, Hashtable giftDetails)
        {
            return giftDetails.ContainsKey(item.GiftCertificateNo) || giftDetails.ContainsKey(item.GiftCertificateNo.ToString());
        }
        /// <summary>
        /// The next gift certificate number of the client: one above the highest issued.
        /// </summary>
        public int getNewGiftCertificateNumber(int clientID)
        {
            SqlParameter[] paramArray = new SqlParameter[1];
            paramArray[0] = new SqlParameter("@clientID", SqlDbType.Int);
            paramArray[0].Value = clientID;
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnBraviRel, CommandType.StoredProcedure, "get_new_gift_certificate_number", paramArray));
        }
    }
}
