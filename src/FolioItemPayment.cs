#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using Microsoft.ApplicationBlocks.Data;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// One allocation of aged receivables: an amount of a charge (ItemID) paid by a payment
    /// (PaymentItemID), as chosen on the screen and as stored; and the reads and writes of the
    /// stored allocations.
    /// </summary>
    public class FolioItemPayment
    {
        public int FolioID { get; set; }
        public Guid ItemID { get; set; }
        public Guid PaymentItemID { get; set; }
        public string ItemName { get; set; }
        public int PropertyID { get; set; }
        public string LedgerAccountName { get; set; }
        public int FromFolioID { get; set; }
        public int ToFolioID { get; set; }
        public int FolioAccountType { get; set; }
        public double PaidAmount { get; set; }
        public double TotalAmount { get; set; }
        public double OpeningBalance { get; set; }
        public int UserInserted { get; set; }
        public DateTime DateInserted { get; set; }
        public bool IsChecked { get; set; }
        public bool IsPayment { get; set; }
        public bool IsVoid { get; set; }
        public bool IsAdvanceDeposit { get; set; }
        public bool IsAdvanceDepositUtilised { get; set; }
        public bool IsReservationItemRoute { get; set; }
        public bool IsSameReservationFolios { get; set; }
        #region Stored allocations

        /// <summary>
        /// Each live charge of the folio with its total (with its sub-transactions), the amount
        /// paid against it (PaidAmount) and the balance left (OpeningBalance).
        /// </summary>
        public List<FolioItemPayment> GetPaymentDetails(int folioID)
        {
            SqlParameter[] paramArray = new SqlParameter[1];
            paramArray[0] = new SqlParameter("@folioID", SqlDbType.Int);
            paramArray[0].Value = folioID;
            List<FolioItemPayment> payments = new List<FolioItemPayment>();
            using (SqlConnection conn = getConnection())
            {
                DataSet ds = SqlHelper.ExecuteDataset(conn, CommandType.StoredProcedure, "get_folio_item_payments", paramArray);
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    FolioItemPayment payment = new FolioItemPayment();
                    payment.FolioID = Convert.ToInt32(row["FolioID"]);
                    payment.ItemID = new Guid(row["ItemID"].ToString());
                    payment.TotalAmount = Convert.ToDouble(row["TotalAmount"]);
                    payment.PaidAmount = Convert.ToDouble(row["PaidAmount"]);
                    payment.OpeningBalance = Convert.ToDouble(row["OpeningBalance"]);
                    payments.Add(payment);
                }
            }
            return payments;
        }

        /// <summary>
        /// The stored item that the item's void takes along: the live item (at the property; any
        /// with -1 or none) naming it as its parent, as the other side of a transfer does; the
        /// empty Guid when there is none.
        /// </summary>
        public Guid getVoidItemId(Guid itemID, string propertyID)
        {
            SqlParameter[] paramArray = new SqlParameter[2];
            paramArray[0] = new SqlParameter("@itemID", SqlDbType.UniqueIdentifier);
            paramArray[0].Value = itemID;
            paramArray[1] = new SqlParameter("@propertyID", SqlDbType.Int);
            paramArray[1].Value = Utils.IsStringEmptyOrNull(propertyID) ? innConstants.DefaultIDMinusOne : Convert.ToInt32(propertyID);
            using (SqlConnection conn = getConnection())
            {
                return new Guid(Convert.ToString(SqlHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "get_void_item_id", paramArray)));
            }
        }

        #endregion Stored allocations

        #region Writes in the caller's transaction

        /// <summary>
        /// Stores the allocations of the XML that FolioClass.InsertPaymentDetails writes (one
        /// FolioPaymentItem each).
        /// </summary>
        public void InsertPaymentDetailsXMl(SqlCommand cmd, string paymentsXml, bool isItemAdvanceUtilised)
        {
            SqlParameter[] paramArray = new SqlParameter[2];
            paramArray[0] = new SqlParameter("@paymentsXml", SqlDbType.NVarChar, -1);
            paramArray[0].Value = paymentsXml;
            paramArray[1] = new SqlParameter("@isItemAdvanceUtilised", SqlDbType.Bit);
            paramArray[1].Value = isItemAdvanceUtilised;
            executeOnCommand(cmd, "insert_folio_item_payments", paramArray);
        }

        /// <summary>
        /// Voids the live allocations of the charge, or of the payment when isPayment.
        /// </summary>
        public void VoidFolioItemAdvanceDepositPayment(SqlCommand cmd, Guid itemID, int clientID, int propertyID, string ledgerAccountName, bool isPayment)
        {
            SqlParameter[] paramArray = new SqlParameter[2];
            paramArray[0] = new SqlParameter("@itemID", SqlDbType.UniqueIdentifier);
            paramArray[0].Value = itemID;
            paramArray[1] = new SqlParameter("@isPayment", SqlDbType.Bit);
            paramArray[1].Value = isPayment;
            executeOnCommand(cmd, "void_folio_item_payments", paramArray);
        }

        /// <summary>
        /// Voids the live allocations of the routed charge (or payment, when isPayment) held on
        /// the folio it was routed from or to.
        /// </summary>
        public void VoidFolioRoutingItemAdvanceDepositPayment(SqlCommand cmd, Guid itemID, int clientID, int propertyID, string ledgerAccountName, int fromFolioID, int toFolioID, int folioAccountType, bool isSameReservationFolios, bool isPayment)
        {
            SqlParameter[] paramArray = new SqlParameter[4];
            paramArray[0] = new SqlParameter("@itemID", SqlDbType.UniqueIdentifier);
            paramArray[0].Value = itemID;
            paramArray[1] = new SqlParameter("@fromFolioID", SqlDbType.Int);
            paramArray[1].Value = fromFolioID;
            paramArray[2] = new SqlParameter("@toFolioID", SqlDbType.Int);
            paramArray[2].Value = toFolioID;
            paramArray[3] = new SqlParameter("@isPayment", SqlDbType.Bit);
            paramArray[3].Value = isPayment;
            executeOnCommand(cmd, "void_folio_routing_item_payments", paramArray);
        }

        /// <summary>
        /// Voids every live allocation of the item, as a charge or as a payment.
        /// </summary>
        public void VoidFolioItemPost_Realization(SqlCommand cmd, Guid itemID)
        {
            SqlParameter[] paramArray = new SqlParameter[1];
            paramArray[0] = new SqlParameter("@itemID", SqlDbType.UniqueIdentifier);
            paramArray[0].Value = itemID;
            executeOnCommand(cmd, "void_folio_item_post_realization", paramArray);
        }

        #endregion Writes in the caller's transaction

        /// <summary>
        /// The allocations are read outside any folio, so they use a connection of their own made
        /// from the caller's dbString setting.
        /// </summary>
        private static SqlConnection getConnection()
        {
            return new SqlConnection(ConfigurationManager.AppSettings["dbString"]);
        }

        private static void executeOnCommand(SqlCommand cmd, string procedureName, SqlParameter[] paramArray)
        {
            cmd.CommandText = procedureName;
            cmd.CommandType = CommandType.StoredProcedure;
            taldeNiaBase.setParametersToSqlCommand(paramArray, cmd);
            cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
        }
    }
}
