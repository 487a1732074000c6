#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;

#endregion NameSpaces

namespace zenraLix.PaymentProcessing
{
    /// <summary>
    /// The merchant account's credentials at a token provider, as stored in the database.
    /// </summary>
    public class GatewayConfiguration
    {
        public GatewayConfiguration(string merchantAccountID, string loginID, string password, string transactionKey, bool testMode)
        {
            MerchantAccountID = merchantAccountID;
            LoginID = loginID;
            Password = password;
            TransactionKey = transactionKey;
            TestMode = testMode;
        }
        public string MerchantAccountID { get; private set; }
        public string LoginID { get; private set; }
        public string Password { get; private set; }
        public string TransactionKey { get; private set; }
        public bool TestMode { get; private set; }
    }
}
