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
    public class PaymentGateways : taldeNiaBase
    {
        public PaymentGateways()
        {
        }
        public PaymentGateways(SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        public DataTable getAuthList(int folioID, string filter, int authType = -1)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
        public DataSet GetTokenProviderCredential(int propertyID, string gatewayTransactionType, int merchantAccountID, SqlCommand cmd, int clientID)
        {
            throw new NotImplementedException("Card tokens: tokenize a card, read it back, update its billing details");
        }
        public static DataSet GetMerchantPropertyList(int propertyID, int gatewayTransactionType, SqlCommand cmd)
        {
            throw new NotImplementedException("Card tokens: tokenize a card, read it back, update its billing details");
        }
        public static DataTable GetZenraLixCCToken(int referenceID, int referenceTypeID, PaymentInfo info, string ccToken, SqlCommand cmd, string nameOnCard)
        {
            throw new NotImplementedException("Card tokens: tokenize a card, read it back, update its billing details");
        }
        public static void UpdateCCToken(int referenceID, int referenceTypeID, string ccToken, SqlCommand cmd)
        {
            throw new NotImplementedException("Card tokens: tokenize a card, read it back, update its billing details");
        }
        public static void DeleteZenraLixToken(string zenraLixCCToken, string ccToken, int referenceID, int referenceTypeID, SqlCommand cmd)
        {
            throw new NotImplementedException("Card tokens: tokenize a card, read it back, update its billing details");
        }
    }
}
