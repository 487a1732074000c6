#region NameSpaces

using System;
using System.Data;
using System.Data.SqlClient;

#endregion NameSpaces

namespace braviRel
{
    public class PaymentGateways : taldeNiaBase
    {
        public PaymentGateways()
        {
        }
        public PaymentGateways(SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        /// <summary>
        /// The card authorisations still held for the folio (ItemId: the folio item each is for),
        /// of one authorisation type, or of any type with -1. Every caller passes a null filter.
        /// </summary>
        public DataTable getAuthList(int folioID, string filter, int authType = -1)
        {
            SqlParameter[] paramArray = new SqlParameter[2];
            paramArray[0] = new SqlParameter("@folioID", SqlDbType.Int);
            paramArray[0].Value = folioID;
            paramArray[1] = new SqlParameter("@authType", SqlDbType.Int);
            paramArray[1].Value = authType;
            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_auth_list", paramArray).Tables[0];
        }
        #region Card tokens

        /// <summary>
        /// The token provider's credentials for the property's merchant account and transaction
        /// type: iszenraLix (true: the product's own vault), TokenProviderName, MerchantAccountID,
        /// GatewayLoginID, GatewayPassword, GatewayTransactionKey, testMode. No row: no provider.
        /// </summary>
        public DataSet GetTokenProviderCredential(int propertyID, string gatewayTransactionType, int merchantAccountID, SqlCommand cmd, int clientID)
        {
            SqlParameter[] paramArray = new SqlParameter[4];
            paramArray[0] = new SqlParameter("@propertyID", propertyID);
            paramArray[1] = new SqlParameter("@gatewayTransactionType", gatewayTransactionType);
            paramArray[2] = new SqlParameter("@merchantAccountID", merchantAccountID);
            paramArray[3] = new SqlParameter("@clientID", clientID);
            return ExecuteOnCommand(cmd, "get_tokenProviderCredential", paramArray);
        }

        /// <summary>
        /// The merchant accounts of the property for the transaction type (column MerchantAccountId).
        /// </summary>
        public static DataSet GetMerchantPropertyList(int propertyID, int gatewayTransactionType, SqlCommand cmd)
        {
            SqlParameter[] paramArray = new SqlParameter[2];
            paramArray[0] = new SqlParameter("@propertyID", propertyID);
            paramArray[1] = new SqlParameter("@gatewayTransactionType", gatewayTransactionType);
            return ExecuteOnCommand(cmd, "get_merchantPropertyList", paramArray);
        }

        /// <summary>
        /// The vault's card-token row (ccTokenNo, ccNumber encrypted, ccName, ExpDate, bill*,
        /// ccLast4Digits). With a card and no token the card is stored under a new Guid token for
        /// the reference (a number failing the check digit is not a card: nothing is stored and no
        /// row comes back); with a token and info.UpdateBillInfo the token's billing details (and
        /// its card number when a valid one is given) are updated first; with a token alone the row
        /// is read. nameOnCard is not needed for the look-up.
        /// </summary>
        public static DataTable GetZenraLixCCToken(int referenceID, int referenceTypeID, PaymentInfo info, string ccToken, SqlCommand cmd, string nameOnCard)
        {
            string ccNumber = null;
            string ccLast4Digits = null;
            if (info != null)
            {
                string cardNumber = info.CreditCardNo;
                if (Utils.isValidCreditCard(cardNumber))
                {
                    ccNumber = Utils.GetEncryptCCNumber(cardNumber);
                    ccLast4Digits = Utils.IsStringEmptyOrNull(info.CCLast4Digits) ? cardNumber.Substring(cardNumber.Length - 4) : info.CCLast4Digits;
                }
                else if (Utils.IsStringEmptyOrNull(ccToken))
                {
                    return new DataTable();
                }
            }
            bool isNewCard = info != null && Utils.IsStringEmptyOrNull(ccToken);
            bool isBillUpdate = info != null && info.UpdateBillInfo && !isNewCard;
            PaymentInfo bill = info ?? new PaymentInfo();

            SqlParameter[] paramArray = new SqlParameter[14];
            paramArray[0] = new SqlParameter("@referenceID", referenceID);
            paramArray[1] = new SqlParameter("@referenceTypeID", referenceTypeID);
            paramArray[2] = new SqlParameter("@ccTokenNo", isNewCard ? Guid.NewGuid().ToString() : (object)ccToken);
            paramArray[3] = new SqlParameter("@isNewCard", isNewCard);
            paramArray[4] = new SqlParameter("@updateBillInfo", isBillUpdate);
            paramArray[5] = new SqlParameter("@ccNumber", (object)ccNumber ?? DBNull.Value);
            paramArray[6] = new SqlParameter("@ccName", (object)bill.NameOnCard ?? DBNull.Value);
            paramArray[7] = new SqlParameter("@ExpDate", (object)bill.ExpDate ?? DBNull.Value);
            paramArray[8] = new SqlParameter("@billAddress1", (object)bill.Address1 ?? DBNull.Value);
            paramArray[9] = new SqlParameter("@billAddress2", (object)bill.Address2 ?? DBNull.Value);
            paramArray[10] = new SqlParameter("@billCity", (object)bill.City ?? DBNull.Value);
            paramArray[11] = new SqlParameter("@billState", (object)bill.State ?? DBNull.Value);
            paramArray[12] = new SqlParameter("@billZip", (object)bill.PostalCode ?? DBNull.Value);
            paramArray[13] = new SqlParameter("@ccLast4Digits", (object)ccLast4Digits ?? DBNull.Value);
            DataSet ds = ExecuteOnCommand(cmd, "get_zenraLixCCToken", paramArray);
            return ds.Tables.Count > 0 ? ds.Tables[0] : null;
        }

        /// <summary>
        /// Records the token as the card token of the reference (a reservation's or account's folio).
        /// </summary>
        public static void UpdateCCToken(int referenceID, int referenceTypeID, string ccToken, SqlCommand cmd)
        {
            SqlParameter[] paramArray = new SqlParameter[3];
            paramArray[0] = new SqlParameter("@referenceID", referenceID);
            paramArray[1] = new SqlParameter("@referenceTypeID", referenceTypeID);
            paramArray[2] = new SqlParameter("@ccTokenNo", ccToken);
            ExecuteOnCommand(cmd, "update_ccToken", paramArray);
        }

        /// <summary>
        /// Swaps a vault token for the provider's token: the reference, and every reference that held
        /// the vault token, now hold the provider token, and the vault's copy of the card is deleted.
        /// </summary>
        public static void DeleteZenraLixToken(string zenraLixCCToken, string ccToken, int referenceID, int referenceTypeID, SqlCommand cmd)
        {
            SqlParameter[] paramArray = new SqlParameter[4];
            paramArray[0] = new SqlParameter("@zenraLixCCToken", zenraLixCCToken);
            paramArray[1] = new SqlParameter("@ccTokenNo", ccToken);
            paramArray[2] = new SqlParameter("@referenceID", referenceID);
            paramArray[3] = new SqlParameter("@referenceTypeID", referenceTypeID);
            ExecuteOnCommand(cmd, "delete_zenraLixToken", paramArray);
        }

        /// <summary>
        /// Runs the procedure on the caller's command (its connection and transaction) and returns
        /// its result sets; a closed connection is opened for the call and closed again.
        /// </summary>
        private static DataSet ExecuteOnCommand(SqlCommand cmd, string procedureName, SqlParameter[] paramArray)
        {
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = procedureName;
            setParametersToSqlCommand(paramArray, cmd);
            DataSet ds = new DataSet();
            using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
            {
                adapter.Fill(ds);
            }
            cmd.Parameters.Clear();
            return ds;
        }

        #endregion Card tokens
    }
}
