/*
 * Holds one merchant account's token-provider credentials; PaymentGatewayManager.GetPaymentGateway
 * passes it to the constructor of the gateway it creates.
 */
namespace zenraLix.PaymentProcessing
{
    /// <summary>
    /// The merchant account's credentials at a token provider, as stored in the database.
    /// </summary>
    public class GatewayConfiguration
    {
        /// <summary>
        /// All five values are fixed here: the setters are private and no member changes them, so
        /// an instance carries one account's settings.
        /// </summary>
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
